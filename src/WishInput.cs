/*
 * Sets up the wish panel for one seed; seed ids start at 1, so seed 1 uses bgSprites[0].
 */
using UnityEngine;
using System.Collections.Generic;
public class WishInput : MonoBehaviour {

	public List<Sprite> bgSprites;
	public UIInput textIput;
	public int seedID;

	public void SetSeedId(int id){
		seedID = id;
		UI2DSprite spr = GetComponent<UI2DSprite>();
		spr.sprite2D = bgSprites[id-1];
		spr.MakePixelPerfect();
	}

	public void SetText(string txt){
		textIput.value = txt;
	}

}
