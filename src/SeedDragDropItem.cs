/*
 * Lets a seed be dropped on a pot: a release over an object named PlantPot calls the
 * WishtreesSceneManager found in Start with that pot and this seed's id.
 */
using UnityEngine;

public class SeedDragDropItem : UIDragDropItem {	

	public int seedId;

	public delegate void HitPot(PlantPot pot, int seedID);	
	public event HitPot OnHitPot;	

	// Use this for initialization
	void Start () {

		OnHitPot += GameObject.FindObjectOfType<WishtreesSceneManager>().PlantSeed;

	}
	
	protected override void OnDragDropRelease (GameObject surface) {
		if (surface != null){
			if (surface.name == "PlantPot"){			
				if (OnHitPot != null){
					OnHitPot( surface.GetComponent<PlantPot>(), this.seedId );
				}
			}
		}
		
		base.OnDragDropRelease (surface);
		
	}	
	
} // End class SeedDragDropItem
