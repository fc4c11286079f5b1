/*
 * Pairs the colour applied to the avatar with its button swatch colour.
 */
using UnityEngine;

namespace EldeRex.Avatar
{
    [System.Serializable]
    public class AvatarBuilderSkinTint {
        public Color skinColor;
        public Color buttonColor;
    }
}
