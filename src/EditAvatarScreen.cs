/*
 * Drives avatar editing: once the avatar is ready it loads the user's avatar, then fills the
 * height bar and name field from it; finishing stores the name, marks the avatar made, saves user
 * and avatar, and moves on.
 */
using UnityEngine;
using EldeRex.Avatar;


public class EditAvatarScreen : MonoBehaviour
{
    public AvatarDresser avatar;
    public UIScrollBar heightBar;

    public UIInput nameInput;

    void Start()
    {
        avatar.OnAvatarReady += AvatarReady;
        avatar.OnAvatarLoaded += AvatarLoaded;

        if( !User.ShownIntroTutorial )
        {
            Tutorial.GetTutorialFromId( "avatarTutorial").ShowTutorial();
        }
    }
	
	void AvatarReady()
    {
        Debug.Log("avatar ready");
        avatar.LoadUserAvatar();
       
    }

    void AvatarLoaded()
    {
        Debug.Log("avavtar loaded");
        // The bar shows the inverse of the X scale percentage, so 0.25 shows as 0.75.
        heightBar.value = 1-avatar.XScalePercentage;

        nameInput.value = User.UserId;
        nameInput.defaultText = User.UserId;

    }

    public void DoneBuildingAvatar()
    {
        avatar.avatarName = nameInput.value;
        User.UpdateUserID( nameInput.value );
        User.MadeAvatar = true;
        User.Save();

        avatar.SaveAvatar();

        if( User.ShownHome )
            LevelLoader.LoadLevel( "HomeScreen" );
        else
            LevelLoader.LoadLevel( "EditEmotion" );
    }
}
