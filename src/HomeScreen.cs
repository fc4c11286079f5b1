/*
 * Drives the home menu. On start it merges the static purchase flags into the saved User flags,
 * hides the lock icon of each owned feature and records that home has been shown. Locked feature
 * buttons open a purchase window, and its buy button closes the window and requests the product
 * from Google billing. Instance points at the live screen between Awake and OnDestroy.
 */
using UnityEngine;

public class HomeScreen : MonoBehaviour {
	/// <summary>
	/// The feature click handlers test only these static flags, not the saved User flags.
	/// </summary>
	public static bool IAP1, IAP2, IAP3;
	private static HomeScreen _instance = null;
	
	public ParentalGateway pGateWay;
	public GameObject purchaseWindow1;
	public GameObject purchaseWindow2;
	public GameObject purchaseWindow3;
	public UILabel purchaseText;
	
	public static HomeScreen Instance{ 
		get {return _instance;}
		set{_instance= value;
		} 
	}
	
	void Awake(){
		Instance = this;
	}
	
	void OnDestroy(){
		Instance = null; //clear our reference
	}
	
	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
		// Either a static or a saved flag counts as owned, and the result is written back to User
		// and saved below.
		if(IAP1 || User.IAP1){
			User.IAP1 = true;
			unlock1();
		}
		if(IAP2 || User.IAP2){
			User.IAP2 = true;
			unlock2();
		}
		if(IAP3 || User.IAP3){
			User.IAP3 = true;
			unlock3();
		}
		// When all three products are owned, the purchase prompt text is hidden.
		if(User.IAP1 && User.IAP2 && User.IAP3){
			purchaseText.gameObject.SetActive(false);
		}
		User.ShownIntroTutorial = true;
		User.ShownHome = true;
		User.Save();
	}
	
	/// <summary>
	/// Needs a scene object with exactly this name and a lockIcon child holding a UI2DSprite;
	/// disabling that sprite hides the lock.
	/// </summary>
	public void unlock1(){
		GameObject lock1;
		lock1 = GameObject.Find("02 make my friends");
		lock1.transform.FindChild("lockIcon").gameObject.GetComponent<UI2DSprite>().enabled = false;
	}
	
	public void unlock2(){
		GameObject lock1;
		lock1 = GameObject.Find("03 twohomesbutton");
		lock1.transform.FindChild("lockIcon").gameObject.GetComponent<UI2DSprite>().enabled = false;
	}
	public void unlock3(){
		GameObject lock1;
		lock1 = GameObject.Find("04 wishtreesbutton");
		lock1.transform.FindChild("lockIcon").gameObject.GetComponent<UI2DSprite>().enabled = false;
	}
	public void showPurchase1(){
		purchaseWindow1.SetActive(true);
	}
	public void showPurchase2(){
		purchaseWindow2.SetActive(true);
	}
	public void showPurchase3(){
		purchaseWindow3.SetActive(true);
	}
	public void restorePurchases(){
		LevelLoader.LoadLevel("ChooseUser");
	}
	public void buyIAP1(){
		purchaseWindow1.SetActive(false);
		// The window is closed before the purchase request is sent, whatever the outcome.
		GoogleIAB.Instance().Purchase("make_my_friends");
	}
	public void buyIAP2(){
		purchaseWindow2.SetActive(false);
		GoogleIAB.Instance().Purchase("make_my_bedroom");
	}
	public void buyIAP3(){
		purchaseWindow3.SetActive(false);
		GoogleIAB.Instance().Purchase("my_wish_trees");
	}
	public void cancelIAP1(){
		purchaseWindow1.SetActive(false);
	}
	public void cancelIAP2(){
		purchaseWindow2.SetActive(false);
	}
	public void cancelIAP3(){
		purchaseWindow3.SetActive(false);
	}
	public void AvatarClicked(){
		LevelLoader.LoadLevel ("EditAvatar");
	}
	
	public void MoodClicked(){
		LevelLoader.LoadLevel ("EditEmotion");
	}
	
	public void StoryClicked(){
		LevelLoader.LoadLevel("StoryBook");
	}
	
	public void FamilyCircleClicked(){
		LevelLoader.LoadLevel("FamilyCircle");
	}
	
	public void FriendsBuilderClicked(){
		if (IAP1) 
			LevelLoader.LoadLevel("FriendsCircle");
		else showPurchase1();
	}
	
	public void TwoHomesClicked(){
		if(IAP2){
			LevelLoader.LoadLevel("RoomDesigner");
		}
		else showPurchase2();
	}
	
	public void WishTreesClicked(){
		if(IAP3){
			LevelLoader.LoadLevel("WishTrees");
		}
		else showPurchase3();
	}
	
	public void AgeTrees()
	{
		User.AdvanceWishTreeGrowTimes();
	}
}
