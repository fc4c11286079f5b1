/*
 * Holds the item name and tab name of a clothing button.
 */
using UnityEngine;

public class ClothingItembutton : MonoBehaviour
{
    public string itemName;

    public string tabName;
    
}
