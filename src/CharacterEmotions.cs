/*
 * Shows the sprite for an emotion: the enum's ordinal indexes characterSprites, both at start and
 * on each SetState call.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharacterEmotions : MonoBehaviour {

	/// <summary>
	/// Needs one sprite per EmotionState, in enum order.
	/// </summary>
	public List<Sprite> characterSprites;
	public UI2DSprite uiSprite;

	public EmotionState state;

	public void SetState(EmotionState newState) {
		state = newState;
		uiSprite.sprite2D = characterSprites[(int)state];
		uiSprite.MakePixelPerfect();
	}

	// Use this for initialization
	void Start () {
		uiSprite.sprite2D = characterSprites[(int)state];
		uiSprite.MakePixelPerfect();
	}

	public enum EmotionState
	{
		sad, ok, happy, stoked
	}
}
