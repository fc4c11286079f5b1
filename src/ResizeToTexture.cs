using UnityEngine;

/// <summary>Sizes the sprite widget on this object to its sprite's texture.</summary>
public class ResizeToTexture : MonoBehaviour
{
	public void SetSize()
	{
		UI2DSprite sprite = GetComponent<UI2DSprite>();
		if (sprite.sprite2D == null)
			return;
		sprite.width = sprite.sprite2D.texture.width;
		sprite.height = sprite.sprite2D.texture.height;
	}
}
