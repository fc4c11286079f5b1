using UnityEngine;

/// <summary>
/// Plain holder for one orchard tree's seed and wish, created with new rather than attached as a
/// component.
/// </summary>
public class OrchardPotData : MonoBehaviour {

	public int seedID;
	public string wish;	

} // End class OrchardPotData
