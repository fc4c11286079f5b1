/*
 * A profile button that raises OnSelect or OnDelete with itself when hit, so one listener can tell
 * which profile index was picked.
 */
using UnityEngine;
using EldeRex.Avatar;

public class ExistingUserButton : MonoBehaviour
{
    public delegate void Select(ExistingUserButton userButton);

    public event Select OnSelect;

    public delegate void Delete(ExistingUserButton userButton);

    public event Delete OnDelete;

    public UIButton deleteButton;

    public UILabel label;

    public int profileIndex;

    public void OnHit()
    {
        // Skipped when nobody has subscribed.
        if (OnSelect != null)
        {
            OnSelect( this );
        }
    }

    public void OnDeleteHit()
    {
        if (OnDelete != null)
        {
            OnDelete( this );
        }
    }
}
