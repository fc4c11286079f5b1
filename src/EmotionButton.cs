/*
 * Plays this button's clip: the male clip when User.AvatarChoice is 0 and the female clip
 * otherwise.
 */
using UnityEngine;

public class EmotionButton : MonoBehaviour {

    public string emotion;
    public AudioClip audioClipMale;
    public AudioClip audioClipFemale;


    public void OnClick()
    {
        if (User.AvatarChoice == 0)
        {
            SoundManager.PlaySFX(audioClipMale);
        }
        else
            SoundManager.PlaySFX(audioClipFemale);

    }
}
