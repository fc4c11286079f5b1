/*
 * Runs a story book where each page pairs a photo with a title, a story text and stickers placed
 * on the left or right half. Pages saved in User are loaded first, dropping any whose image file
 * is gone, then each photo in the photos directory not yet used by a page is added with
 * placeholder text, and the book opens on the last page. bookData and currentPage are the shared
 * state: LoadPage builds the photo and stickers from bookData[currentPage], and SaveBookData
 * copies the on-screen state back into that entry before writing every page to User. Sticker drag
 * items call the Handle methods, which toggle sticker colliders and save after each change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class MyStoryBookSceneManager : MonoBehaviour
{
	public UI2DSprite picSprite;
	public GameObject bookBackground;
	public GameObject linePrefab;
	public UIGrid linesGrid;
	public UIInput titleInput;
	public UIInput storyInput;
	public GameObject stickersPicker;
	public GameObject bin;
	public Transform leftStickersContainer;
	public Transform rightStickersContainer;
	public UIGrid stickersGrid;
	public GameObject stickerPrefab;
	public List<Sprite> stickerSprites;
	public List<Sprite> trophySprites;
	public GameObject cameraObject;
	
	public UILabel pageNumLeft;
	public UILabel pageNumRight;
	
	public GameObject buttonTurnLeft;
	public GameObject buttonTurnRight;
	public GameObject deleteButton;
	
	public AudioClip pageturnSFX;
	
	public UIPlayTween leftPageTween;
	public UIPlayTween rightPageTween;
	
	/// <summary>
	/// Pages in display order; list position is the page number SaveBookData writes, so removing an
	/// entry shifts every later page down by one.
	/// </summary>
	private List<BookPageData> bookData;
	/// <summary>
	/// Index into bookData; it is -1 when there are no pages, and then Start never calls LoadPage.
	/// </summary>
	private int currentPage;
	
	/// <summary>
	/// Stickers on the current page; SaveBookData stores exactly this list, so a sticker missing
	/// from it is not saved.
	/// </summary>
	private List<StoryStickerDragNDropItem> onScreenStickers = new List<StoryStickerDragNDropItem>();
	/// <summary>
	/// Texture made for the current photo, destroyed before the next photo is loaded so earlier
	/// pages' textures do not accumulate.
	/// </summary>
	private Texture2D pageTexture;

	void Start ()
	{
		LoadData();
		
		buttonTurnRight.SetActive(false);
		buttonTurnLeft.SetActive(false);
		
		if (bookData.Count > 0)
		{
			cameraObject.SetActive(true);
			LoadPage();
			LoadStickersPicker();
		}
		else
		{
			cameraObject.SetActive(false);
			NoPagesYet();
		}
		
		OnTextUpdate();
		deleteButton.SetActive(false);
	}

	private void NoPagesYet()
	{
		NGUITools.SetActive(titleInput.gameObject, false);
		NGUITools.SetActive(storyInput.gameObject, false);
		NGUITools.SetActive(stickersPicker.gameObject, false);
		NGUITools.SetActive(bin.gameObject, false);
	}
	
	private bool IsBookDataValid(BookPageData bd)
	{
		if (File.Exists(bd.imagePath) == false)
		{
			Debug.Log(string.Format("The file {0} does not exist.", bd.imagePath));
			return false;
		}
		
		return true;
	}
		
	private void LoadData()
	{
		bookData = new List<BookPageData>();
		
		int numBookPages = User.NumberStoryBookPages;
		List<string> existingPages = new List<string>();
		
		//load the pages that have been saved
		for (int i = 0; i < numBookPages; i++)
		{
			BookPageData data = new BookPageData();
			data.titleText = User.GetBookPageTitleText(i);
			data.storyText = User.GetBookPageStoryText(i);
			data.imagePath = User.GetBookPageImagePath(i);
			// Recorded before the validity check; used below so a photo that already has a page is
			// not added again.
			existingPages.Add(data.imagePath);
			
			data.index = i;
			
			int numStickers = User.GetBookPageNumberStickers(i);
			for (int j=0; j<numStickers; j++)
			{
				StickerData stickerData = new StickerData();
				stickerData.postion = User.GetBookPageStickerPosition(i, j);
				stickerData.spriteName = User.GetBookPageStickerSpriteName(i, j);
				stickerData.LeftRight = User.GetBookPageStickerLeftRightFlag(i, j);
				data.stickers.Add(stickerData);
			}
			
			if (IsBookDataValid(data))
			{
				bookData.Add(data);
			}
		}
		
		List<string> pathsToMyPhotos = new List<string>();
		foreach (var file in Directory.GetFiles(User.PhotosDirectory))
		{
			// A photo counts as used only when its path string equals a saved imagePath exactly.
			if (existingPages.Contains(file) == false)
			{
				pathsToMyPhotos.Add(file);
			}
		}
		
		foreach (var file in pathsToMyPhotos)
		{
			BookPageData data = new BookPageData();
			data.imagePath = file;
			data.titleText = "Tap to add a title";
			data.storyText = "Tap to add your story!";
			bookData.Add(data);
		}
		
		// Saved pages come before new photos, so 3 saved pages and 2 new photos give Count 5 and
		// open page 4, the last new photo.
		currentPage = bookData.Count-1;
	}
	
	public void SaveBookData()
	{
		// Guards against indexing with currentPage -1 when the book is empty.
		if (bookData.Count > 0)
		{
			BookPageData bd = bookData[currentPage];
			bd.titleText = titleInput.value;
			bd.storyText = storyInput.value;
			bd.stickers = new List<StickerData>();
			
			bd.imagePath = bookData[currentPage].imagePath;
			
			foreach (var item in onScreenStickers)
			{
				StickerData data = new StickerData();
				data.spriteName = item.gameObject.GetComponent<UI2DSprite>().sprite2D.name;
				data.LeftRight = item.LeftRight;
				data.postion = item.transform.localPosition;
				bd.stickers.Add(data);
			}
		}
		
		// The count is written first, then every page by list position, so storage order matches
		// bookData after a deletion.
		User.NumberStoryBookPages = bookData.Count;
		int j=0;
		foreach (var item in bookData)
		{
			User.SetBookPageTitleText(j, item.titleText);
			User.SetBookPageStoryText(j, item.storyText);
			User.SetBookPageNumberStickers(j, item.stickers.Count);
			User.SetBookPageImagePath(j,item.imagePath);
			
			int i=0;
			foreach (StickerData data in item.stickers)
			{
				User.SetBookPageStickerPosition(j, i, data.postion);
				User.SetBookPageStickerSpriteName(j, i, data.spriteName);
				User.SetBookPageStickerLeftRightFlag(j, i, data.LeftRight);
				i++;
			}
			
			j++;
		}
		
		User.Save();
	}
	
	private void LoadPage()
	{
		if (onScreenStickers != null)
		{
			foreach (var item in onScreenStickers)
			{
				Destroy(item.gameObject);
			}
		}
		
		onScreenStickers = new List<StoryStickerDragNDropItem>();
		
		BookPageData data = bookData[currentPage];
		
		if (pageTexture != null)
		{
			Destroy(pageTexture);
		}
		picSprite.sprite2D = GetSprite(data.imagePath);
		pageTexture = picSprite.sprite2D.texture;
		
		ResizeToTexture resizer = picSprite.GetComponent<ResizeToTexture>();
		if(resizer != null)
		{
			resizer.SetSize();
		}
		
		titleInput.value = data.titleText;
		storyInput.value = data.storyText;
				
		foreach (StickerData sticker in data.stickers)
		{
			GameObject instance = Instantiate(stickerPrefab) as GameObject;
			
			if (sticker.LeftRight == 0)
			{
				instance.transform.parent = leftStickersContainer;
			} 
			else
			{
				instance.transform.parent = rightStickersContainer;
			}
			
			instance.transform.localPosition = sticker.postion;
			
			instance.transform.localScale = Vector3.one;
			
			// Restored stickers are already placed: no cloning, no scroll dragging, no
			// restriction, and inScene true so a later drop is reported as a release rather than
			// an add.
			StoryStickerDragNDropItem item = instance.GetComponent<StoryStickerDragNDropItem>();
			item.sceneManager = this;
			item.cloneOnDrag = false;
			item.gameObject.GetComponent<UIDragScrollView>().enabled = false;
			item.inScene = true;
			item.restriction = UIDragDropItem.Restriction.None;
			item.LeftRight = sticker.LeftRight;
			
			onScreenStickers.Add(item);
			
			UI2DSprite sprite = instance.GetComponent<UI2DSprite>();
			sprite.sprite2D = FindStickerSpr(sticker.spriteName);
			
			sprite.MakePixelPerfect();
		}
		
		SoundManager.PlaySFX(pageturnSFX);
		
		leftPageTween.Play(true);
		rightPageTween.Play(true);
		
		PageButtons();
	}
	
	/// <summary>
	/// Hides turn-left on the first page and turn-right on the last; each spread shows two page
	/// numbers, so currentPage 2 gives 5 and 6.
	/// </summary>
	private void PageButtons()
	{
		if (currentPage == 0)
		{
			buttonTurnLeft.SetActive(false);
		}
		else
		{
			buttonTurnLeft.SetActive(true);
		}
		
		if (currentPage == bookData.Count - 1)
		{
			buttonTurnRight.SetActive(false);
		}
		else
		{
			buttonTurnRight.SetActive(true);
		}
		
		pageNumLeft.text = ((currentPage*2) + 1).ToString();
		pageNumRight.text = ((currentPage*2) + 2).ToString();
	}
	
	/// <summary>
	/// Picker items keep the prefab's defaults, so their inScene is false and dropping one onto a
	/// page is reported as an add.
	/// </summary>
	private void LoadStickersPicker()
	{
		foreach (var item in stickerSprites)
		{
			GameObject instance = Instantiate(stickerPrefab) as GameObject;
			instance.transform.parent = stickersGrid.transform;
			
			instance.transform.localScale = Vector3.one;
			
			StoryStickerDragNDropItem dragItem = instance.GetComponent<StoryStickerDragNDropItem>();
			dragItem.sceneManager = this;
			
			UI2DSprite sprite = instance.GetComponent<UI2DSprite>();
			sprite.sprite2D = item;
			sprite.MakePixelPerfect();
			
			// Stickers whose name contains MakeMyFriends get a lock and cannot be dragged while
			// User.IAP1 is false.
			if (item.name.Contains("MakeMyFriends") && (User.IAP1 == false))
			{
				instance.transform.FindChild("lock").gameObject.SetActive(true);
				dragItem.enabled = false;
			}
		}
		
		stickersGrid.repositionNow = true;
		
		// Sizes the picker to all grid children, e.g. 10 children at a cell width of 120 give a
		// width of 1200.
		stickersGrid.gameObject.GetComponent<UIWidget>().width = (int)(stickersGrid.cellWidth * stickersGrid.transform.childCount);
	}
	
	public void HandleOnRelease(StoryStickerDragNDropItem sticker)
	{
		foreach (var item in onScreenStickers)
		{
			item.GetComponent<Collider2D>().enabled = true;
		}
		
		sticker.GetComponent<Collider2D>().enabled = true;
		SaveBookData();
	}
	
	/// <summary>
	/// Turns off every placed sticker's collider except the given one's; the drag item calls this
	/// on both drag end and release.
	/// </summary>
	public void HandleOnStartDrag(StoryStickerDragNDropItem sticker)
	{
		foreach (var item in onScreenStickers)
		{
			item.GetComponent<Collider2D>().enabled = false;
		}
		
		sticker.GetComponent<Collider2D>().enabled = true;
	}
	
	/// <summary>
	/// The drag item destroys its own object right after this, so only the list entry is removed
	/// here.
	/// </summary>
	public void HandleOnDestroy(StoryStickerDragNDropItem sticker)
	{
		onScreenStickers.Remove(sticker);
		SaveBookData();
	}
	
	public void HandleOnAdd(StoryStickerDragNDropItem sticker)
	{
		onScreenStickers.Add(sticker);
		
		foreach (var item in onScreenStickers)
		{
			item.GetComponent<Collider2D>().enabled = true;
		}
		
		sticker.GetComponent<Collider2D>().enabled = true;
		SaveBookData();
	}

	/// <summary>
	/// Creates the texture at the size decoded from the file name, or the screen size, fills it
	/// from the file's bytes and makes a sprite covering that size with its pivot at the
	/// bottom-left.
	/// </summary>
	private Sprite GetSprite(string filePath)
	{
		
		int texWidth = 0;
		int texHeight = 0;
		DecodeWidthAndHeight(ref texWidth, ref texHeight, filePath);
		
		Texture2D tex = new Texture2D(texWidth, texHeight, TextureFormat.ARGB32, false);
		byte[] fileData = File.ReadAllBytes(filePath);
		tex.LoadImage(fileData);
		tex.Apply();
		
		return Sprite.Create(tex,new Rect(0.0f, 0.0f, (float)texWidth, (float)texHeight), Vector2.zero);		
	}
	
	/// <summary>
	/// For a name containing [WH640,480], the cut from [WH to ] leaves [WH640,480, removing three
	/// characters leaves 640,480, and splitting on the comma gives width 640 and height 480.
	/// </summary>
	private void DecodeWidthAndHeight(ref int width, ref int height, string fileName)
	{
		width = Screen.width;
		height = Screen.height;
		
		if (fileName.Contains("[WH"))
		{
			string temp = fileName.Substring(fileName.IndexOf("[WH"), fileName.Length - fileName.IndexOf("[WH"));
			temp = temp.Substring(0, temp.IndexOf("]"));
			temp = temp.Remove( 0, 3 );
			string[] parts = temp.Split(new char[]{','});
			
			width = Convert.ToInt32(parts[0]);
			height = Convert.ToInt32(parts[1]);
		}
	}
	
	//need to resize lines to the text so only full lines can appear

	public void OnTextUpdate ()
	{		
		int max = 6;
		
		float spriteHeight = 0.647482f;	//this is the natural of the ui2dsprite BEFORE we resize it using makepixelperfect
		float spriteWidth = 88;		

		// With these values each row is about 135.9 units before font scaling.
		float gridHeight = spriteWidth / spriteHeight;
	
		int textHeight = (int)NGUIText.CalculatePrintedSize(storyInput.label.processedText).y;
		
		// Set before numLines is computed, so the line count uses the new row height.
		linesGrid.cellHeight = gridHeight * NGUIText.fontScale;
	
		linesGrid.repositionNow = true;
		
		int numLines = Mathf.CeilToInt(textHeight / linesGrid.cellHeight);

		// Rows up to numLines are shown, as are rows 0 to 6; later rows are hidden. For a text
		// height of 400 and a row height of 136, numLines is 3, so rows 0 to 6 show and rows from
		// 7 on are hidden.
		for (int i = 0; i < linesGrid.transform.childCount; i++)
		{
			if (i < (numLines+1))
			{
				linesGrid.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>().enabled = true;
				continue;
			}
			else
			{
				if (i > max)
				{
					linesGrid.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>().enabled = false;
				}
				else
				{
					linesGrid.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>().enabled = true;
				}
				continue;
			}
		}
	}
	
	void Update()
	{
		bookBackground.layer = 8;
	}
	
	public void ShowBin()
	{
		deleteButton.SetActive(true);
		Invoke("HideBin", 2);
	}
	
	public void HideBin()
	{
		deleteButton.SetActive(false);
	}
	
	/// <summary>
	/// Removes the page and deletes its photo, then shows the first page, or loads HomeScreen if
	/// none remain; when the list is empty, SaveBookData skips the page copy and only writes the
	/// shorter list.
	/// </summary>
	public void DeletePage()
	{
		BookPageData page = bookData[currentPage];
		
		bookData.Remove(page);
		File.Delete(page.imagePath);
		
		if (bookData.Count > 0)
		{
			currentPage = 0;
			
			LoadPage();
		}
		else
		{
			//go back to the homescreen
			LevelLoader.LoadLevel("HomeScreen");
		}
		CancelInvoke("HideBin");
		HideBin();
		
		SaveBookData();
	}
	
	/// <summary>
	/// Saves before changing currentPage because SaveBookData writes the on-screen state into
	/// bookData[currentPage]; there is no bounds check here, and PageButtons hides this button on
	/// the first page.
	/// </summary>
	public void TurnLeft()
	{
		Debug.Log("Turn left pressed");
		
		SaveBookData();
		currentPage--;
		LoadPage();
	}
	
	public void TurnRight()
	{
		Debug.Log("Turn right pressed");
		
		SaveBookData();
		currentPage++;
		LoadPage();
	}
	
	/// <summary>
	/// Looks up stickerSprites by name and returns null, after a warning, when nothing matches.
	/// </summary>
	private Sprite FindStickerSpr(string itemName)
	{
		Sprite trophy = stickerSprites.Find( x => x.name == itemName);
		
	    if(trophy == null) 
		{
			Debug.LogWarning("~SPRITE NOT FOUND " + itemName);
		}
		return trophy;
	}
	
	/// <summary>
	/// Cancels a pending HideBin so it is not invoked after the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke("HideBin");
	}
	
    public void TakePhoto()
    {
    	Debug.Log("Implement");
    }
}

/// <summary>
/// One placed sticker; LoadPage puts LeftRight 0 in the left container and any other value in the
/// right.
/// </summary>
public class StickerData
{
	public Vector3 postion;
	public string spriteName;
	public int LeftRight;	
	
	public StickerData()
	{

	}
}
