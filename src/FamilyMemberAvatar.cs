/*
 * One avatar in the family circle. When the AvatarDresser reports it is ready, this loads the
 * avatar file, takes the dresser's save file name and shows the avatar's name. When loading
 * finishes, it moves to the avatar's saved circle position. After a drag release, the position is
 * saved back into the avatar and z is reset on the next physics step. The label colour follows the
 * selection flag.
 */
using UnityEngine;
using EldeRex.Avatar;

public class FamilyMemberAvatar : MonoBehaviour {
	public delegate void Selected(FamilyMemberAvatar fma);
	public event Selected OnSelected;

	public AvatarDresser avatar;
	public string avatarFileName;

	public Color selectedCol;
	public Color disabledCol;
	public UILabel label;

	public bool fix = false;
	private bool selected = false;

	public void Start () {
		avatar.OnAvatarReady += HandleOnAvatarReady;
		avatar.OnAvatarLoaded += HandleOnAvatarLoaded;
	}
	
	void HandleOnAvatarLoaded () {
		transform.localPosition = new Vector3(avatar.FamilyCirclePosition.x, avatar.FamilyCirclePosition.y);
	}

	void HandleOnAvatarReady () {
		avatar.LoadAvatar(avatarFileName);
		// From here on, the dresser's save file name is used by later saves, edits and deletes.
		avatarFileName = avatar.AvatarSaveFileName;

		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		label.text = avatar.avatarName;
	}

	public void OnPress () {
		this.Select();
	}

	/// <summary>
	/// Depth is set on the parent container, not on the avatar itself.
	/// </summary>
	public void SetDepth (float zdepth) {
		transform.parent.localPosition = new Vector3 (transform.parent.localPosition.x, transform.parent.localPosition.y, zdepth);
	}

	public void OnRelease () {
		UpdatePosition();
		fix = true;
	}


	public void Select () {
		selected=true;
		if (OnSelected != null)
			OnSelected(this);
	}

	/// <summary>
	/// Deselect raises no event; only Select notifies listeners.
	/// </summary>
	public void Deselect () {
		selected=false;
	}

	public void UpdatePosition () {
		avatar.FamilyCirclePosition  = new Vector2(transform.localPosition.x, transform.localPosition.y);
		avatar.SaveAvatar();
	}	
	
	
	void FixedUpdate () {	
		if (fix) {	
			Vector3 newPos = transform.localPosition;
			newPos.z = 0.0f;
			transform.localPosition = newPos;
			fix = false;
		}		

		if (selected)
			label.color = selectedCol;
		else
			label.color = disabledCol;
	}
	
}
