/*
 * Slides an avatar-builder panel on and off screen and uses it to create, edit and save family
 * members, keeping an emotion button and label in step with the avatar's emotion. Start leaves the
 * panel parked, Show plays the position and background tweens forward and enables the collider
 * mask, and Park reverses both tweens and disables the mask. Editing subscribes to the avatar's
 * load event, and the handler unsubscribes itself, so the name field and emotion icon are filled
 * only once loading has finished. Emotions are matched to sprites by sprite name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EldeRex.Avatar;

public class FamilyBuilderUI : MonoBehaviour
{
	public AvatarBuilderUI avatarBuilder;
	public Transform avatarBuilderPositioner;
	public UIPlayTween bgTween;
	public UIPlayTween positionTween;
	public BoxCollider2D colliderMask;
	
	public List<Sprite> emotionSprites;
	public UI2DSprite emotionButton;
	public UILabel emotionLabel;
	public Camera avatarBuilderAvatarCam;
	
	public void Start()
	{
		// Starts the builder 1600 units up on local Y, with the background reversed and the mask
		// off, the same state Park leaves it in.
		avatarBuilderPositioner.localPosition = new Vector3(0, 1600, 0);
		
		bgTween.Play(false);
		
		colliderMask.enabled = false;
	}
	
	public void Park()
	{
		positionTween.Play(false);
		bgTween.Play(false);
		
		colliderMask.enabled = false;
	}
	
	public void Show()
	{
		positionTween.resetOnPlay = true;	//needed so we can play movie backwards since it was aready reversed once
		positionTween.playDirection = AnimationOrTween.Direction.Forward;
		positionTween.Play(true);
		
		bgTween.Play(true);
		
		colliderMask.enabled = true;
	}
	
	/// <summary>
	/// Opens the builder on a fresh base avatar with placeholder name text and returns that
	/// avatar's save file name.
	/// </summary>
	public string AddNewFamilyMember(bool isFriend = false)
	{
		Show();
		
		avatarBuilder.nameInput.value = "enter new name";
		avatarBuilder.LoadBaseAvatar();
		
		emotionLabel.text = avatarBuilder.avatar.emotion;
		emotionButton.sprite2D = FindIcon(avatarBuilder.avatar.emotion);
		// Save later sets isFriend again from its own argument, so the flag passed to Save is the
		// one that gets stored.
		avatarBuilder.avatar.isFriend = isFriend;
		
		return avatarBuilder.avatar.AvatarSaveFileName;
	}
	
	public void EditFamilyMember(string fileName)
	{
		Debug.Log("edit " + fileName);
		Show();
		
		// The handler is attached before LoadAvatar starts and removes itself when it runs, so
		// each edit leaves no subscription behind once loading completes.
		avatarBuilder.avatar.OnAvatarLoaded += HandleOnAvatarLoaded;
		avatarBuilder.avatar.LoadAvatar(fileName);
	}
	
	public void Save(bool friend = false)
	{
		avatarBuilder.avatar.avatarName = avatarBuilder.nameInput.value;
		avatarBuilder.avatar.isFriend = friend;
		avatarBuilder.avatar.SaveAvatar();
	}
	
	/// <summary>
	/// Moves to the emotion sprite after the one on the button, wrapping at the end; with 4 sprites
	/// and the button on index 3, index becomes 4, equals Count and resets to 0. If the button
	/// sprite is not in the list, index stays 0 and the second sprite is chosen.
	/// </summary>
	public void ChangeEmotion()
	{
		int i = 0;
		int index = 0;
		foreach (var item in emotionSprites)
		{
			//find the current sprite
			if (item == emotionButton.sprite2D)
			{
				index = i;
				break;
			}
			i++;
		}
		
		//select the next sprite
		index ++;
		
		//go back to start if at end of the list
		if (index == emotionSprites.Count)
		{
			index = 0;
		}
		
		//update the avatar with the selected emotion
		avatarBuilder.avatar.SetEmotion(emotionSprites[index].name);
		
		// Reads the emotion back from the avatar after SetEmotion, so the label shows the value
		// the avatar stored.
		emotionLabel.text = avatarBuilder.avatar.emotion;
		
		emotionButton.sprite2D = emotionSprites[index];
		
		emotionButton.MakePixelPerfect();
	}
	
	private void HandleOnAvatarLoaded()
	{
		avatarBuilder.avatar.OnAvatarLoaded -= HandleOnAvatarLoaded;
		avatarBuilder.nameInput.value = avatarBuilder.avatar.avatarName;
		
		Debug.Log(avatarBuilder.avatar.emotion);
		emotionButton.sprite2D = FindIcon(avatarBuilder.avatar.emotion);
		
		emotionLabel.text = avatarBuilder.avatar.emotion;
	}
	
	/// <summary>
	/// Returns null, after logging a warning, when no sprite has the given name; callers put that
	/// null straight on the button.
	/// </summary>
	private Sprite FindIcon(string itemName)
	{
		Debug.Log(itemName);
		Sprite sprite = emotionSprites.Find( x => x.name == itemName);
		
	    if(sprite == null) 
		{
			Debug.LogWarning("~SPRITE NOT FOUND " + itemName);
		}
		return sprite;
	}
}
