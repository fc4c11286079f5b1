/*
 * Accepts a dropped calming item only when its objectType matches recievableType. It then disables
 * all calming items, sends CalmingItemRecieved to each object in objectsToMessage and destroys the
 * dropped item.
 */
using UnityEngine;

public class CalmableItem : MonoBehaviour {

	public CalmingItem.CalmingObjectType recievableType;
	public GameObject[] objectsToMessage;

	public void HitByCalmingItem(GameObject go) {
		CalmingItem item = (CalmingItem)go.GetComponent (typeof(CalmingItem));
		if (item != null && item.objectType == recievableType && objectsToMessage != null) {
			foreach (GameObject sendTo in objectsToMessage) {
				CalmingItem.EnableAll(false);
				sendTo.SendMessage("CalmingItemRecieved");
				Destroy(go);
			}
		} 
	}
}
