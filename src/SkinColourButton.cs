/*
 * Holds the skin tint linked to this colour button.
 */
using UnityEngine;
using EldeRex.Avatar;

public class SkinColourButton : MonoBehaviour
{
    public AvatarBuilderSkinTint skinTint;
}
