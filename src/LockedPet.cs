/*
 * Without User.IAP1, this disables dragging for the pet and shows its lock.
 */
using UnityEngine;

public class LockedPet : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if (!User.IAP1) {
			gameObject.GetComponent<PetDragAndDropItem>().enabled = false;
			transform.FindChild("lock").gameObject.SetActive(true);
		}
	}
}
