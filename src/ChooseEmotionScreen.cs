/*
 * Shows the avatar's stored emotion once it loads; picking an emotion maps the displayed wording
 * to its stored value, saves the avatar and reveals the OK button, which loads the home screen.
 */
using UnityEngine;
using EldeRex.Avatar;

public class ChooseEmotionScreen : MonoBehaviour
{
    public AvatarDresser avatar;

    public UILabel emotionLabel;

    public GameObject okButton;

    void Start()
    {
        avatar.OnAvatarLoaded += AvatarLoaded;

        okButton.SetActive( false );
    }

    void AvatarLoaded()
    {
        emotionLabel.text = avatar.emotion;
    }
    public void EmotionSelected( string emotion )
    {
        // need to convert label to db value
        string dbValue = emotion;
        // Three labels differ from their stored values, so "pretty happy" is saved as "quite
        // happy"; any other label is stored unchanged.
        if( emotion == "pretty happy" )
            dbValue = "quite happy";
        if( emotion == "pretty sad" )
            dbValue = "quite sad";
        if( emotion == "very sad" )
            dbValue = "really sad";

        Tutorial.GetTutorialFromId("emotionTutorial").ShowNextMessage();

        emotionLabel.text = emotion;
        avatar.SetEmotion( dbValue );
        avatar.SaveAvatar();

        okButton.SetActive( true );
    }

    public void AllDone()
    {
        LevelLoader.LoadLevel( "HomeScreen" );
    }
}
