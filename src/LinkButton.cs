/*
 * Attaches a single public flag that defaults to true.
 */
using UnityEngine;


public class LinkButton : MonoBehaviour {
	public bool isLink = true;
}
