/*
 * Runs the family circle screen, or the friends circle when friendsVersion is set. At Start it
 * places one avatar for each .txt file in the Avatars or Friends folder, skipping default.txt. It
 * also rebuilds the saved pets by cloning the panel templates whose sprite names match. Selecting
 * an avatar or a pet deselects all the others and shows the control panel, where Edit appears only
 * for avatars. Deleting removes either the avatar file or the pet, and pets are saved to User as
 * indexed names and positions. A first-run tutorial is moved forward by one-shot flags and by the
 * User tutorial properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FamilyCircleManager : MonoBehaviour {

	private Vector3 startingPosition = new Vector3(790, -200, 1);
	public bool friendsVersion = false;
	
	public FamilyBuilderUI familyBuilderUI;

	public Transform familyMemberContainer;
	public GameObject familyMemberPrefab;

	public GameObject familyMemberControls;

	public Collider2D backgroundCollider;
	
	/// <summary>
	/// This is the file of the avatar being created or most recently selected. SaveNewFamilyMember
	/// recreates the on-screen avatar from it.
	/// </summary>
	private string currentlyEditingAvatarFile;
	/// <summary>
	/// The order of this list sets each avatar's depth, and every selection change walks it.
	/// </summary>
	private List<FamilyMemberAvatar> onScreenFamily = new List<FamilyMemberAvatar>();
	private List<PetDragAndDropItem> onScreenPets = new List<PetDragAndDropItem>();

	public UIPlayTween petsPanelTween;
	public Transform petsContainer;
	public GameObject showPetsButton;
	public GameObject okButton;
	public GameObject talkTimeButton;

	public FamilyMemberAvatar selectedFamilyMember;
	public PetDragAndDropItem selectedPet;

	/// <summary>
	/// inputChangeFlag and nameAddedFlag are one-shot flags. They let each input event advance the
	/// tutorial only once per visit to the screen.
	/// </summary>
	private bool inputChangeFlag = true;
	private bool nameAddedFlag = true;


	// Use this for initialization
	void Start () {
		NGUITools.SetActive(familyMemberControls, false);
		LoadFamilyMembers();
		LoadPets();
		// Loading pets calls AddPet, which selects each pet and shows the controls. Hiding the
		// controls after loading clears that selection.
		HideControls();
		if (!User.ShownFamilyCircleAddTutorial) {
			Tutorial.GetTutorialFromId("familycircle").ShowTutorial();
			talkTimeButton.SetActive(false);
		}

	}

	void LoadFamilyMembers () {
		User.EnsurePersistentDataFolderExists();
		string dataFolderPath;
		if (friendsVersion)
			dataFolderPath = Path.Combine(User.PersistentDataFolder, "Friends");
		else 
			dataFolderPath = Path.Combine(User.PersistentDataFolder, "Avatars");
		string[] avatarFilePaths = Directory.GetFiles(dataFolderPath);
		foreach(string filePath in avatarFilePaths)
		{
			// For example, "Avatars/mum.txt" is loaded, while "default.txt" and any non-.txt file
			// are skipped.
			if(!filePath.EndsWith("default.txt") && filePath.EndsWith(".txt")) {
				FamilyMemberAvatar fma = CreateFamilyMember(filePath);
				fma.Deselect();
			}
		}
	}
	
	void LoadPets () {
		//load all pets into array
		GameObject grid = petsPanelTween.transform.FindInAllChildren("Grid").gameObject;
		List<PetDragAndDropItem> allPets = new List<PetDragAndDropItem>();
		for (int i=0; i<grid.transform.childCount; i++) {
			allPets.Add(grid.transform.GetChild(i).gameObject.GetComponent<PetDragAndDropItem>());
		}

		//load up the saved family or friends pets
		if (friendsVersion) {
			// For each saved index, every template whose sprite name matches is cloned. The clone
			// is set to move freely and not clone again; InitNew reparents it and registers it
			// through AddPet, and Deselect then drops the selection AddPet made.
			for (int i=0; i<User.NumberOfFriendsCirclePets; i++) {
				string name = User.GetFriendsCirclePetName(i);
				Vector3 pos = User.GetFriendsCirclePetPos(i);
				foreach(PetDragAndDropItem pd in allPets) {
					if(pd.spr.sprite2D.name == name) {
						GameObject newObj = NGUITools.AddChild(petsContainer.gameObject, pd.gameObject);
						PetDragAndDropItem pdd = newObj.GetComponent<PetDragAndDropItem>();
						pdd.cloneOnDrag = false;
						pdd.restriction = UIDragDropItem.Restriction.None;
						pdd.InitNew();
						pdd.Deselect();
						newObj.transform.localPosition = pos;
					}
				}
			}
		}
		else {
			// This is the same rebuild as above, but reading the family circle pet list.
			for (int i=0; i<User.NumberOfFamilyCirclePets; i++) {
				string name = User.GetFamilyCirclePetName(i);
				Vector3 pos = User.GetFamilyCirclePetPos(i);
				foreach(PetDragAndDropItem pd in allPets) {
					if(pd.spr.sprite2D.name == name) {
						GameObject newObj = NGUITools.AddChild(petsContainer.gameObject, pd.gameObject);
						PetDragAndDropItem pdd = newObj.GetComponent<PetDragAndDropItem>();
						pdd.cloneOnDrag = false;
						pdd.restriction = UIDragDropItem.Restriction.None;
						pdd.InitNew();
						pdd.Deselect();
						newObj.transform.localPosition = pos;
					}
				}
			}

		}
	}

	/// <summary>
	/// On the first name entry during the tutorial, this advances the message and hides OK until
	/// EndTutorial1 shows it again.
	/// </summary>
	public void NameAdded () {
		if (nameAddedFlag) {
			if (!User.ShownFamilyCircleAddTutorial) {
				Tutorial.GetTutorialFromId("familycircle").ShowNextMessage();
				okButton.SetActive(false);
			}
			nameAddedFlag = false;
		}
	}
	
	public void AddNewFamilyMember () {
		HideControls();
		// The builder returns the path of the avatar file it will save, which is kept for
		// SaveNewFamilyMember.
		currentlyEditingAvatarFile = familyBuilderUI.AddNewFamilyMember(friendsVersion);

		if (!User.ShownFamilyCircleAddTutorial) {
			Tutorial.GetTutorialFromId("familycircle").ShowNextMessage();
			okButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Saving happens before the avatar is created, so the new FamilyMemberAvatar loads the saved
	/// file. Select then raises OnSelected, which shows the controls.
	/// </summary>
	public void SaveNewFamilyMember () {
		familyBuilderUI.Save(friendsVersion);
		familyBuilderUI.Park();
		FamilyMemberAvatar fma = CreateFamilyMember(currentlyEditingAvatarFile);
		fma.Select();

		if (!User.ShownFamilyCircleMoveTutorial) {
			Tutorial.GetTutorialFromId("familycircledrag").ShowTutorial();
		}
		TutorialEncorage.Instance.ShowEncoragement();
	}

	/// <summary>
	/// Each avatar is wrapped in its own container. SetDepth places the container at z = count *
	/// 0.1, so the third avatar sits at 0.3.
	/// </summary>
	FamilyMemberAvatar CreateFamilyMember (string fileName) {
		
		
		GameObject containerObj = new GameObject();
		containerObj.name = "familymembercontainer";
		containerObj.transform.parent = familyMemberContainer;
		containerObj.transform.localScale = Vector3.one;

		GameObject newFamilyMemberGO = (GameObject)Instantiate(familyMemberPrefab);
		newFamilyMemberGO.transform.parent = containerObj.transform;
		
		FamilyMemberAvatar fma = newFamilyMemberGO.GetComponent<FamilyMemberAvatar>();
		fma.avatarFileName = fileName;
		fma.OnSelected += HandleSelectFamilyMember;
		onScreenFamily.Add(fma);

		fma.SetDepth(onScreenFamily.Count*0.1f);

		return fma;
	}
	
	/// <summary>
	/// Selection is exclusive, and the avatar's file becomes currentlyEditingAvatarFile. The first
	/// selection also ends the drag tutorial and saves that to User.
	/// </summary>
	void HandleSelectFamilyMember(FamilyMemberAvatar fma) {
		selectedFamilyMember = fma;
		selectedPet = null;

		currentlyEditingAvatarFile = fma.avatarFileName;
		ShowControls(true);
		
		foreach(FamilyMemberAvatar fmaOnList in onScreenFamily) {
			if (fmaOnList != fma)
				fmaOnList.Deselect();
		}

		foreach(PetDragAndDropItem petOnList in onScreenPets) {
			petOnList.Deselect();
		}

		if (!User.ShownFamilyCircleMoveTutorial) {
			Tutorial.GetTutorialFromId("familycircledrag").ShowNextMessage();
			User.ShownFamilyCircleMoveTutorial = true;
			User.Save();
		}
	}
	
	public void HandleDeleteFamilyMember () {
		DeleteAvatarFile();
	}
	
	/// <summary>
	/// The avatar is removed while the builder edits its file. Because selection set
	/// currentlyEditingAvatarFile to that file, SaveNewFamilyMember later recreates it.
	/// </summary>
	public void HandleEditFamilyMember () {
		familyBuilderUI.EditFamilyMember(selectedFamilyMember.avatarFileName);
		onScreenFamily.Remove(selectedFamilyMember);
		Destroy(selectedFamilyMember.gameObject);
		HideControls();
	}


	public void HandleShowPetsPanel () {
		NGUITools.SetActive(showPetsButton, false);
		petsPanelTween.Play(true);
	}

	public void HidePetsPanel () {
		NGUITools.SetActive(showPetsButton, true);
		petsPanelTween.Play(false);
	}

	/// <summary>
	/// Pets are matched by their sprite component reference, so only the chosen pet keeps its
	/// selection.
	/// </summary>
	public void HandleSelectPet (PetDragAndDropItem pet) {
		ShowControls(false);
		selectedPet = pet;
		selectedFamilyMember = null;

		foreach(PetDragAndDropItem petOnList in onScreenPets) {
			if (petOnList.spr != selectedPet.spr)
				petOnList.Deselect();
		}

		foreach(FamilyMemberAvatar fmaOnList in onScreenFamily) {
			fmaOnList.Deselect();
		}
	}
	/// <summary>
	/// This is called from PetDragAndDropItem.SetInScene. The handler is subscribed before Select,
	/// so selecting the new pet runs HandleSelectPet.
	/// </summary>
	public void AddPet (PetDragAndDropItem pet) {
		onScreenPets.Add(pet);
		Debug.Log("pet"+onScreenPets.Count);
		pet.OnSelected += HandleSelectPet;
		pet.Select();
	}

	/// <summary>
	/// Pets are written to indexes 0 to n-1 in list order, and then the count is stored. LoadPets
	/// reads only indexes below that count.
	/// </summary>
	public void SavePets () {
		int i = 0;
		if (friendsVersion) {
			foreach(PetDragAndDropItem pd in onScreenPets) {
				User.SetFriendsCirclePetName (i, pd.spr.sprite2D.name);
				User.SetFriendsCirclePetPos(pd.transform.localPosition, i);
				i++;
			}
			User.NumberOfFriendsCirclePets = i;
		}
		else {
			foreach(PetDragAndDropItem pd in onScreenPets) {	
				User.SetFamilyCirclePetName (i, pd.spr.sprite2D.name);
				User.SetFamilyCirclePetPos(pd.transform.localPosition, i);
				i++;
			}
			User.NumberOfFamilyCirclePets = i;
		}
		User.Save();
	}


	/// <summary>
	/// Avatars live in files and are deleted from disk. Pets live only in User data, so the
	/// remaining pets are saved again.
	/// </summary>
	void DeleteAvatarFile () {
		if (selectedFamilyMember != null) {
			File.Delete(selectedFamilyMember.avatarFileName);
			onScreenFamily.Remove(selectedFamilyMember);
			Destroy (selectedFamilyMember.gameObject);
		}
		if (selectedPet != null) {
			onScreenPets.Remove(selectedPet);
			Destroy(selectedPet.gameObject);
			SavePets();
		}
		HideControls();
	}
	
	/// <summary>
	/// Edit is shown only for avatars; for pets it is hidden.
	/// </summary>
	void ShowControls(bool avatar) {
		NGUITools.SetActive(familyMemberControls, true);
		if (!avatar)
			NGUITools.SetActive(familyMemberControls.transform.FindChild("EditMember").gameObject, false);
		else 
			NGUITools.SetActive(familyMemberControls.transform.FindChild("EditMember").gameObject, true);
	}
	
	/// <summary>
	/// Hiding the controls also clears the selection, so Delete and Edit have nothing to act on
	/// until something is selected again.
	/// </summary>
	void HideControls () {
		NGUITools.SetActive(familyMemberControls, false);
		selectedFamilyMember = null;
		selectedPet = null;
	}
	
	public void BackgroundPressed () {
		HideControls();

		HidePetsPanel();

		foreach(FamilyMemberAvatar fmaOnList in onScreenFamily) {
			fmaOnList.Deselect();
		}
		foreach(PetDragAndDropItem petOnList in onScreenPets) {
			petOnList.Deselect();
		}
	}
	
	public void FamilyNameDeselect () {
		if (!User.ShownFamilyCircleAddTutorial && inputChangeFlag) {
			Tutorial.GetTutorialFromId("familycircle").ShowNextMessage();
			inputChangeFlag = false;
		}
	}
	
	/// <summary>
	/// The add tutorial is marked as shown and saved at once. Its closing message appears 3 seconds
	/// later through CloseTutorial.
	/// </summary>
	public void EndTutorial1 () {
		Invoke ("CloseTutorial", 3.0f);

		okButton.SetActive(true);
		User.ShownFamilyCircleAddTutorial = true;
		User.Save();
	}
	
	void CloseTutorial () {
		Tutorial.GetTutorialFromId("familycircle").ShowNextMessage();
	}

	/// <summary>
	/// Opens TalkTime with a "Back to Family" button and subscribes HandleOnDone to its OnDone
	/// event.
	/// </summary>
	public void HandleTalkTime () {
		TalkTime t = TalkTime.TurnOn();
		t.uiInstance.SetButton("Back to Family");
		t.uiInstance.OnDone += HandleOnDone;
	}

	void HandleOnDone (){
		
	}
}
