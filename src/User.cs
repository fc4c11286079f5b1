/*
 * Keeps per-profile settings and progress in a folder under Application.persistentDataPath named
 * by UserId. All key/value data sits in one SAMDataStore, loaded from UserId/UserData.xml and read
 * through the collection named MainStore. DataStore loads that store lazily, and setting UserId
 * reloads it at once, so every accessor and folder path follows the current profile. The store is
 * written by Save, which first creates the profile folder with its Avatars and Friends subfolders.
 * Each indexed item list keeps a count key next to flat per-index keys that String.Format builds
 * around the index.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

public static class User
{
	/// <summary>
	/// Cached store for the current UserId. It stays null until DataStore first reads it and is
	/// replaced whenever UserId is assigned.
	/// </summary>
	private static SAMDataStore dataStore = null;
	
	/// <summary>
	/// Names both the profile folder and the directory part of DataFile. The starting value
	/// "default" is a name that Profiles always leaves out.
	/// </summary>
	private static string userId = "default";
	
	/// <summary>
	/// Every stored value is read and written under this single collection name.
	/// </summary>
	private static string dataStoreCollectionName = "MainStore";
	
	public static void ResetData()
	{
		// The loaded store is cleared, and Save then writes the emptied store and recreates any
		// missing folders.
		DataStore.Clear();
		Save();
	}
	
	/// <summary>
	/// Counts the profile folders other than the one named after UserId.
	/// </summary>
	public static int Index
	{
		get
		{
			string path = Application.persistentDataPath;
			
			int min = 0;
			
			foreach(string folderPath in Directory.GetDirectories(path))
			{
				// Only the last path segment is compared, case-sensitively. With folders default,
				// A and B and a UserId of A, the result is 2, and any other folder under
				// persistentDataPath also counts.
				if(Path.GetFileName(folderPath) != UserId)
				{
					min++;
				}
			}
			
			return min;
		}
	}
	
	public static String UserId
	{
		get
		{
			return userId;
		}
		set
		{
			userId = value;
			// The assignment replaces the store object held for the previous profile with one
			// loaded from the new profile's data file.
			dataStore = SAMDataStore.Load(DataFile);
		}
	}
	
	public static void UpdateUserID(String newName)
	{
		// An empty name leaves the profile and its folder unchanged.
		if(newName != String.Empty)
		{
			String profileDataFolder = Path.Combine(Application.persistentDataPath, newName);
			
			// The comparison ignores case, so changing only the letter case (for example, "a" to
			// "A") skips both the move and the ID change.
			if(PersistentDataFolder.ToLower() != profileDataFolder.ToLower())
			{
				// Rename the profile folder and set the new ID
				Directory.Move(PersistentDataFolder, profileDataFolder);
				
				// This comes after the move so that the reload in UserId's setter reads the data
				// file under the new folder name.
				UserId = newName;
			}
		}
	}
	
	private static String DataFile
	{
		get
		{
			// This is the relative path UserId/UserData.xml. It is not joined with
			// persistentDataPath here and goes to SAMDataStore.Load exactly as built.
			String dataFile = Path.Combine(UserId, "UserData.xml");
			
			return dataFile;
		}
	}
	
	private static SAMDataStore DataStore
	{
		get
		{
			if(dataStore == null)
			{
				// When no profile has been assigned yet, this loads the file for the starting
				// "default" ID.
				dataStore = SAMDataStore.Load(DataFile);
			}
			
			return dataStore;
		}
	}
	
	public static void Save()
	{
		// Folder creation runs before the store is written, so a new profile's folder and its
		// Avatars and Friends subfolders exist once Save returns.
		EnsurePersistentDataFolderExists();
		
		DataStore.Save();
	}
	
	public static int PhotosCount
	{
		get
		{
			int count = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("PhotosCount", 0);
			
			// A read is not free of side effects: it returns the stored value and stores that
			// value plus one. On a new profile, two reads in a row return 0 and then 1.
			DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("PhotosCount", count + 1);
			
			return count;
		}
	}

	public static int AvatarChoice
	{
		get
		{
			return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("AvatarChoice", 0);
		}
		set
		{
			DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("AvatarChoice", value);
			
			// Any assignment, including 0, also sets ChosenGuide to true.
			ChosenGuide = true;
		}
	}

	public static string GuideName
	{
		get
		{
			// A value of 0, which is also what an unset key returns, picks the first name; every
			// other value, negatives included, picks the second.
			if (AvatarChoice == 0)
			{
				return "Dan";
			}
			else
			{
				return "Katy";
			}
		}
	}
	
	public static void EnsurePersistentDataFolderExists()
	{
		// Each folder is checked separately, so a profile that lacks only one subfolder gets just
		// that one created.
		if(!Directory.Exists(PersistentDataFolder))
		{
			Directory.CreateDirectory(PersistentDataFolder);
		}
		
		if(!Directory.Exists(Path.Combine(PersistentDataFolder, "Avatars")))
		{
			Directory.CreateDirectory(Path.Combine(PersistentDataFolder, "Avatars"));
		}
		
		if(!Directory.Exists(Path.Combine(PersistentDataFolder, "Friends")))
		{
			Directory.CreateDirectory(Path.Combine(PersistentDataFolder, "Friends"));
		}
	}
	
	public static string PersistentDataFolder
	{
		get
		{
			String folderPath = Path.Combine(Application.persistentDataPath, UserId);
			
			return folderPath;
		}
	}
	
	public static string CameraRollDirectory
	{
		get
		{
			String folderPath = Path.Combine(User.PersistentDataFolder, "CameraRoll");
			
			if(! Directory.Exists(folderPath))
			{
				// A missing CameraRoll folder is created on read, together with the profile folder
				// if that is missing too, so callers always get an existing path unless creation
				// throws.
				Directory.CreateDirectory(folderPath);
			}
			
			return folderPath;
		}
	}
	
	public static string PhotosDirectory
	{
		get
		{
			String folderPath = Path.Combine(User.PersistentDataFolder, "SavedImages");
			
			if(! Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}
			
			return folderPath;
		}
	}

	public static string[] Photos
	{
		get
		{
			var photos = new List<string>();
			
			// Reading PhotosDirectory creates the folder, so this check passes. The result holds
			// full file paths in the order Directory.GetFiles returns them, and an empty folder
			// gives an empty array.
			if(Directory.Exists(User.PhotosDirectory))
			{
				foreach(String photoPath in Directory.GetFiles(User.PhotosDirectory))
				{
					photos.Add(photoPath);
				}
			}
			
			return photos.ToArray();
		}
	}
	
	public static bool ShownIntroVideo
    {
        get
        {
            // This flag and the other tutorial flags below read false when their key is absent, so
            // a new or reset profile treats every tutorial as unseen.
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownIntroVideo", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownIntroVideo", value);
        }
    }
    
    public static bool ShownIntroTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownIntroTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownIntroTutorial", value);
        }
    }
    
	public static bool ChosenGuide
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ChosenGuide", false);
        }
        set
        {
            // AvatarChoice's setter also sets this flag to true.
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ChosenGuide", value);
        }
    }

	public static bool MadeAvatar
	{
		get
		{
			return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("MadeAvatar", false);
		}
		set
		{
			DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("MadeAvatar", value);
		}
	}

    public static bool ShownHome
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownHome", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownHome", value);
        }
    }
	
	public static bool IAP1
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("IAP1", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("IAP1", value);
        }
    }
	
	public static bool IAP2
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("IAP2", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("IAP2", value);
        }
    }
	
	public static bool IAP3
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("IAP3", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("IAP3", value);
        }
    }
    

    //---------------------------------
    public static bool ShownFamilyCircleMoveTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownFamilyCircleMoveTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownFamilyCircleMoveTutorial", value);
        }
    }

    public static bool ShownFamilyCircleAddTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownFamilyCircleAddTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownFamilyCircleAddTutorial", value);
        }
    }

    public static bool ShownFamilyCirclePhotoTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownFamilyCirclePhotoTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownFamilyCirclePhotoTutorial", value);
        }
    }

    //---------------------------------
    public static bool ShownStoryBookHomeScreenTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownStoryBookHomeScreenTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownStoryBookHomeScreenTutorial", value);
        }
    }

    public static bool ShownStoryBookItemTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownStoryBookItemTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownStoryBookItemTutorial", value);
        }
    }

    public static bool ShownStoryBookDragTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownStoryBookDragTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownStoryBookDragTutorial", value);
        }
    }

    //---------------------------------
    public static bool ShownWishTreesTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownWishTreesTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownWishTreesTutorial", value);
        }
    }

    //---------------------------------
    public static int NumberOfFamilyCirclePets
    {
        get
        {
            // The count is stored apart from the per-index keys. Setting a lower count leaves the
            // keys for higher indexes in place, so raising the count again brings their old values
            // back.
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberOfFamilyCirclePets", 0); 
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberOfFamilyCirclePets", value); 
        }
    }

    public static void SetFamilyCirclePetPos(Vector3 position, int index)
    {
        // Only x and y are stored; z is dropped. For index 3, the keys are FamilyCirclePets3Xpos
        // and FamilyCirclePets3Ypos.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FamilyCirclePets{0}Xpos", index), position.x);
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FamilyCirclePets{0}Ypos", index), position.y);
    }

    public static Vector3 GetFamilyCirclePetPos(int index)
    {
        float x = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("FamilyCirclePets{0}Xpos", index), 0f);
        float y = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("FamilyCirclePets{0}Ypos", index), 0f);
        // Missing keys give (0, 0, 0), and z is always 0.
        return new Vector3(x, y);
    }

    public static void SetFamilyCirclePetName(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FamilyCirclePets{0}SpriteName", index), name);
    }

    public static string GetFamilyCirclePetName(int index)
    {
        // An unset index returns an empty string, not null.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("FamilyCirclePets{0}SpriteName", index), String.Empty);
    }

    //---------------------------------
    public static int NumberOfFriendsCirclePets
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberOfFriendsCirclePets", 0);
        }
        set
        {
            // This count and its per-index keys use the FriendsCirclePets prefix, so they never
            // collide with the family circle keys.
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberOfFriendsCirclePets", value);
        }
    }

    public static void SetFriendsCirclePetPos(Vector3 position, int index)
    {
        // As with the family circle, z is not stored, so GetFriendsCirclePetPos always returns z =
        // 0.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FriendsCirclePets{0}Xpos", index), position.x);
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FriendsCirclePets{0}Ypos", index), position.y);
    }

    public static Vector3 GetFriendsCirclePetPos(int index)
    {
        float x = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("FriendsCirclePets{0}Xpos", index), 0f);
        float y = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("FriendsCirclePets{0}Ypos", index), 0f);
        return new Vector3(x, y);
    }

    public static void SetFriendsCirclePetName(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("FriendsCirclePets{0}SpriteName", index), name);
    }

    public static string GetFriendsCirclePetName(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("FriendsCirclePets{0}SpriteName", index), String.Empty);
    }


    //---------------------------------
    public static int NumberOfWishTrees
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberOfWishTrees", 0);
        }
        set
        {
            // Trees are numbered by index, and the WishTree0… keys belong to the first tree.
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberOfWishTrees", value);
        }
    }

    public static void SetWishTreeStage(int index, int stage)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}Stage", index), stage);
    }

    public static int GetWishTreeStage(int index)
    {
        // An unset stage reads as 0.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(String.Format("WishTree{0}Stage", index), 0);
    }

    public static void SetWishTreeWish(int index, string wish)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}Wish", index), wish);
    }

    public static bool ShownWishTreesCameraTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownWishTreesCameraTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownWishTreesCameraTutorial", value);
        }
    }

    public static string GetWishTreeWish(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("WishTree{0}Wish", index), String.Empty);
    }

    public static void SetWishTreeGrowDate(int index, DateTime growDate)
    {
        // The DateTime goes to SetValue unchanged; how it is written is up to SAMDataCollection.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}GrowDate", index), growDate);
    }

    public static DateTime GetWishTreeGrowDate(int index)
    {
        // An unset grow date reads as this fixed fallback, not as DateTime.MinValue.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsDateTime(String.Format("WishTree{0}GrowDate", index), new DateTime(2000, 1, 1));
    }

    public static void SetWishTreeType(int index, int type)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}Type", index), type);
    }

    public static int GetWishTreeType(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(String.Format("WishTree{0}Type", index), 0);
    }

    public static void SetWishTreeGardenFlag(int index, bool inGarden)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}GardenFlag", index), inGarden);
    }

    public static bool GetWishTreeGardenFlag(int index)
    {
        // This defaults to false, as does the ShownInGarden flag below.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool(String.Format("WishTree{0}GardenFlag", index), false);
    }

    public static void SetWishTreeShownInGardenFlag(int index, bool shownInGarden)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WishTree{0}ShownInGarden", index), shownInGarden);
    }

    public static bool GetWishTreeShownInGardenFlag(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool(String.Format("WishTree{0}ShownInGarden", index), false);
    }

    public static void AdvanceWishTreeGrowTimes()
    {
        // The count is read first so that nothing changes when no trees exist.
        int numTrees = User.NumberOfWishTrees;
        if (numTrees > 0)
        {
            DateTime growTime = User.GetWishTreeGrowDate(0);
            // Only tree 0 moves back one day; a grow date on day 10 becomes day 9. Other trees are
            // untouched.
            growTime = growTime.AddDays(-1);
            User.SetWishTreeGrowDate(0, growTime);
        }
        // Save runs even when no tree was changed.
        User.Save();
    }


    //---------------------------------
    public static string[] Profiles
    {
        get
        {
            string path = Application.persistentDataPath;
            
            List<string> profileNames = new List<string>();
            
            foreach(string folderPath in Directory.GetDirectories(path))
            {
                var dirInfo = new DirectoryInfo(folderPath);
                // Both the "default" folder and the current profile are skipped, case-sensitively.
                // Unlike Index, this skips "default" even when it is not the current profile, so
                // any other folder under persistentDataPath is listed as a profile.
                if(dirInfo.Name != "default" && dirInfo.Name != UserId)
                {
                    profileNames.Add(dirInfo.Name);
                }
            }
            
            return profileNames.ToArray();
        }
    }

    public static string GetInboxForProfile(string profile)
    {
        // Builds persistentDataPath/profile/Inbox for any given profile name, not only the current
        // one.
        string inboxFolder = Path.Combine(Application.persistentDataPath, Path.Combine(profile, "Inbox"));
        if (!Directory.Exists(inboxFolder))
        {
            try
            {
                Directory.CreateDirectory(inboxFolder);
            }
            catch (Exception e)
            {
                // A failed create is only logged, and the path is still returned, so callers must
                // handle a folder that may not exist.
                Debug.LogWarning(String.Format(e.Message));
            }
            
        }
        return inboxFolder;
    }

    public static string SentMessagesDirectory
    {
        get
        {
            // Uses the same layout as an inbox under the current UserId, so the path follows a
            // profile rename.
            String folderPath = Path.Combine(Application.persistentDataPath, Path.Combine(User.UserId, "Sent"));
            
            if (! Directory.Exists(folderPath))
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(String.Format(e.Message));
                }
            }
            
            return folderPath;
        }
    }


    //---------------------------------
    public static bool ShownBalloonTutorial
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ShownBalloonTutorial", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ShownBalloonTutorial", value);
        }
    }

    public static void SetBalloonColour(int index, int colourIndex)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WorryBalloon{0}Color", index), colourIndex);
    }

    public static int GetBalloonColour(int index)
    {
        // Unlike the other indexed getters, an unset colour index reads as 1, not 0.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(String.Format("WorryBalloon{0}Color", index), 1);
    }

    public static void SetBalloonText(int index, string text)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("WorryBalloon{0}Text", index), text);
    }

    public static string GetBalloonText(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("WorryBalloon{0}Text", index), String.Empty);
    }

    public static int NumberOfBalloons
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberOfBalloons", 0);
        }
        set
        {
            // The balloon count is independent of the balloon keys, as with the other indexed
            // lists.
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberOfBalloons", value);
        }
    }


    //---------------------------------

    public static int NumberOfRoomItems
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberOfRoomItems", 0);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberOfRoomItems", value);
        }
    }

    public static void SetRoomItemPetPos(Vector3 position, int index)
    {
        // Writes the same RoomItem keys that GetRoomItemPos reads, with z dropped.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("RoomItem{0}Xpos", index), position.x);
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("RoomItem{0}Ypos", index), position.y);
    }

    public static Vector3 GetRoomItemPos(int index)
    {
        float x = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("RoomItem{0}Xpos", index), 0f);
        float y = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("RoomItem{0}Ypos", index), 0f);
        return new Vector3(x, y);
    }

    public static void SetRoomItemName(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("RoomItem{0}SpriteName", index), name);
    }

    public static string GetRoomItemName(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("RoomItem{0}SpriteName", index), String.Empty);
    }

    public static void SaveColour(Color color, string name)
    {
        // The colour is stored as the string from ColorConverter.GetHexFromColor under RoomColour
        // plus the name, so "Wall" uses the key RoomColourWall.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("RoomColour{0}", name), ColorConverter.GetHexFromColor(color));
    }

    public static Color LoadColour(string name)
    {
        // An unset name is parsed from the fallback hex string FFFFFF.
        return ColorConverter.GetColorFromHex(DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("RoomColour{0}", name), "FFFFFF"));
    }
    

    //---------------------------------
    public static int NumberStoryBookPages
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumberStoryBookPages", 0);
        }
        set
        {
            // The page count is stored apart from the BookPage… keys, which stay in place when the
            // count is lowered.
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumberStoryBookPages", value);
        }
    }

    public static void SetBookPageNumberStickers(int index, int numStickers)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}NumStickers", index), numStickers);
    }

    public static int GetBookPageNumberStickers(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(String.Format("BookPage{0}NumStickers", index), 0);
    }

    public static void SetBookPageTitleText(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}TitleText", index), name);
    }

    public static string GetBookPageTitleText(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("BookPage{0}TitleText", index), String.Empty);
    }

    public static void SetBookPageStoryText(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}StoryText", index), name);
    }

    public static string GetBookPageStoryText(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("BookPage{0}StoryText", index), String.Empty);
    }

    public static void SetBookPageStickerSpriteName(int pageIndex, int stickerIndex, string spriteName)
    {
        // The key combines both indexes: page 2, sticker 5 gives BookPage2Sticker5.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}Sticker{1}", pageIndex, stickerIndex), spriteName);
    }

    public static string GetBookPageStickerSpriteName(int pageIndex, int stickerIndex)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("BookPage{0}Sticker{1}", pageIndex, stickerIndex), String.Empty);
    }

    public static void SetBookPageStickerPosition(int pageIndex, int stickerIndex, Vector3 position)
    {
        // Page 2, sticker 5 writes BookPage2StickerPosition5X and …Y. Only x and y are kept.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}StickerPosition{1}X", pageIndex, stickerIndex), position.x);
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}StickerPosition{1}Y", pageIndex, stickerIndex), position.y);
    }

    public static Vector3 GetBookPageStickerPosition(int pageIndex, int stickerIndex)
    {
        float x = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("BookPage{0}StickerPosition{1}X", pageIndex, stickerIndex), 0f);
        float y = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("BookPage{0}StickerPosition{1}Y", pageIndex, stickerIndex), 0f);
        return new Vector3(x, y);
    }

    public static void SetBookPageStickerLeftRightFlag(int pageIndex, int stickerIndex, int leftRight)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}LeftRight{1}", pageIndex, stickerIndex), leftRight);
    }

    public static int GetBookPageStickerLeftRightFlag(int pageIndex, int stickerIndex)
    {
        // An unset flag reads as 0. Any int is stored as given.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(String.Format("BookPage{0}LeftRight{1}", pageIndex, stickerIndex), 0);
    }

    public static void SetBookPageImagePath(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("BookPage{0}ImagePath", index), name);
    }

    public static string GetBookPageImagePath(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("BookPage{0}ImagePath", index), String.Empty);
    }

    //---------------------------------
    public static int NumHomes
    {
        get
        {
            // This count is separate from NumMyHomesItems, and no per-index keys use it.
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumHomes", 0);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumHomes", value);
        }
    }

    public static bool ChosenHomes
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool("ChosenHomes", false);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("ChosenHomes", value);
        }
    }

    public static void SetMyHomesItemPos(Vector3 position, int index)
    {
        // Here the index comes after the word Pos, so index 4 gives MyHomesItemPos4Xpos.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("MyHomesItemPos{0}Xpos", index), position.x);
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("MyHomesItemPos{0}Ypos", index), position.y);
    }

    public static Vector3 GetMyHomesItemPos(int index)
    {
        float x = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("MyHomesItemPos{0}Xpos", index), 0f);
        float y = DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsFloat(String.Format("MyHomesItemPos{0}Ypos", index), 0f);
        return new Vector3(x, y);
    }

    public static int NumMyHomesItems
    {
        get
        {
            return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt("NumMyHomesItems", 0);
        }
        set
        {
            DataStore.SAMDataCollection(dataStoreCollectionName).SetValue("NumMyHomesItems", value);
        }
    }

    public static void SetMyHomesItemName(int index, string name)
    {
        // Name, type and avatar-file keys end with the index; for example, index 4 gives
        // MyHomesItemName4.
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("MyHomesItemName{0}", index), name);
    }

    public static string GetMyHomesItemName(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("MyHomesItemName{0}", index), String.Empty);
    }

    public static void SetMyHomesItemType(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("MyHomesItemType{0}", index), name);
    }

    public static string GetMyHomesItemType(int index)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("MyHomesItemType{0}", index), String.Empty);
    }

    public static void SetMyHomesAvatarFile(int index, string name)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(String.Format("MyHomesAvatarFile{0}", index), name);
    }

    public static string GetMyHomesAvatarFile(int index)
    {
        // An unset index returns an empty string, as the name and type getters do.
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(String.Format("MyHomesAvatarFile{0}", index), String.Empty);
    }
}
