/*
 * Shows and switches the guide avatar. Start picks the sprite from User.AvatarChoice: 0 gives the
 * dan sprite, and any other value gives katy. ToggleGuide flips the choice between 0 and 1, saves
 * it and plays the matching clip.
 */
using UnityEngine;

public class ChooseGuideButton : MonoBehaviour {

    public Sprite danSprite;
    public Sprite katySprite;
    public UI2DSprite spr;
    public AudioClip danClip;
    public AudioClip katyClip;

	// Use this for initialization
	void Start () {
        if (User.AvatarChoice == 0)
            spr.sprite2D = danSprite;
        else spr.sprite2D = katySprite;
        spr.MakePixelPerfect();
	}

    public void ToggleGuide () {
        if (User.AvatarChoice == 0)
            User.AvatarChoice = 1;
        else User.AvatarChoice = 0;
        User.Save();
        SoundManager.StopSFX();
        if (User.AvatarChoice == 0)
        {
            spr.sprite2D = danSprite;
            SoundManager.PlayCappedSFX(danClip, "guide");
        }
        else 
        {
            spr.sprite2D = katySprite;
            SoundManager.PlayCappedSFX(katyClip, "guide");
        }
        // Resizes the widget to the new sprite's native size, because the two sprites can differ
        // in size.
        spr.MakePixelPerfect();
	}

}
