/*
 * Lets the user pick a male or female guide, stores the choice as 0 or 1, waves that guide and
 * advances the tutorial; on dialog close, users with an avatar go home, others go to avatar
 * editing.
 */
using UnityEngine;
using EldeRex.Avatar;

public class ChooseGuideScreen : MonoBehaviour
{
    public SkeletonAnimation maleGuide;
    public SkeletonAnimation femaleGuide;
    public Tutorial tutorial;

    void Start()
    {
        if (User.MadeAvatar)
            FindObjectOfType<TopNavUi>().HomeButtonOn = true;
    }

    public void ChooseMale()
    {
        User.AvatarChoice = 0;
        User.Save();
        maleGuide.AnimationName = "Wave";
        tutorial.ShowNextMessage();
    }

    public void ChooseFemale()
    {
        User.AvatarChoice = 1;
        User.Save();
        femaleGuide.AnimationName = "Wave";
        tutorial.ShowNextMessage();
    }

    void TutorialDialogClosed()
    {
        if( User.MadeAvatar )
            LevelLoader.LoadLevel("HomeScreen");
        else
        LevelLoader.LoadLevel("EditAvatar");
    }
}
