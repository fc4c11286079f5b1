/*
 * Raises the sprite's alpha from zero to one at speed units per second, keeping its colour white.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	
	public tk2dSprite sprite;
	public float speed = 1;
	private float alpha;

	void Update () {
		if (alpha < 1)
		{
			alpha = Mathf.Min(1f, alpha + Time.deltaTime * speed);
			sprite.color = new Color(1f, 1f, 1f, alpha);
		}
	}
}
