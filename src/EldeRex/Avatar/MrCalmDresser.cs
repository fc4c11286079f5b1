/*
 * Saves and restores the clothing of one prefab avatar as a text file, and maps clothing-slot
 * names to attachments in the Spine skeleton's skin. CreateMrCalmAvatar instantiates the
 * "MrCalmDresser" resource and can load the saved clothes at once. SaveMrCalm writes one
 * "slot~item" line per clothing slot, and LoadMrCalm reads each line back through ChangeClothes.
 * ItemsAvalableForSlot and RefreshClothingSlot both walk the skeleton slots by index and gather
 * the skin's attachment names for each one.
 */
using EldeRex.Avatar;
using Spine;
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


namespace EldeRex.Avatar
{
	public class MrCalmDresser : AvatarDresser
	{
		public MrCalmDresser()
	    {
		}
		
		public static MrCalmDresser CreateMrCalmAvatar(bool loadSaved)
		{
			GameObject go = Instantiate(Resources.Load("MrCalmDresser")) as GameObject;
			// If the loaded prefab has no MrCalmDresser component, dresser is null and the load
			// below throws.
			MrCalmDresser dresser = go.GetComponent(typeof(MrCalmDresser)) as MrCalmDresser;
			
			if(loadSaved)
				dresser.LoadMrCalm();
			
			return dresser;
		}
		
		private string MrCalmSaveFolder
	    {
	        get
	        {
	            // Reading this property creates the persistent data folder as a side effect.
	            User.EnsurePersistentDataFolderExists();
				return Path.Combine(User.PersistentDataFolder, "MrCalm");
	        }
	    }
		
		private string MrCalmSaveFileName { get { return Path.Combine(MrCalmSaveFolder, "mrcalm.txt"); } }
		
		public void SaveMrCalm()
	    {
	        if (!Directory.Exists(MrCalmSaveFolder))
	            Directory.CreateDirectory(MrCalmSaveFolder);
			Debug.Log(MrCalmSaveFileName);
	        using (TextWriter writer = new StreamWriter(MrCalmSaveFileName))
	        {				
				foreach (AvatarClothingSlot item in clothingSlots)
				writer.WriteLine(string.Format("{0}~{1}", item.slotName, item.item));
			
	        }
	    }
		
		public void LoadMrCalm()
	    {
	        if(!File.Exists(MrCalmSaveFileName))
	            return;
	        using (StreamReader reader = new StreamReader(MrCalmSaveFileName))
	        {
	            string lineVal = string.Empty;
	            while(!reader.EndOfStream)
	            {
	                lineVal = reader.ReadLine();
	                string[] vals = lineVal.Split('~');
	                // A line that splits into more or fewer than two parts is skipped, so a name
	                // containing '~' is not restored.
	                if(vals.Length == 2)
					ChangeClothes(vals[0], vals[1], false);
	            }
	        }
	    }
		
		public override List<string> ItemsAvalableForSlot(string clothingSlotName)
		{
			List<string> itemNames = new List<string>();
			
			List<string> currentItemName = new List<string>();
			
			int i = 0;
			foreach (Slot slot in skeletonAnimation.skeleton.Slots)
			{
				// FindNamesForSlot takes a slot index, so i must advance in step with the Slots
				// order.
				skeletonAnimation.skeleton.Skin.FindNamesForSlot(i, currentItemName);
				foreach(string item in currentItemName)
				{
					// The match is by suffix. For slot name "hat", both "red_hat" and "top_hat"
					// match. Names found in several slots are kept once, and the list is sorted
					// alphabetically.
					if(item.EndsWith(clothingSlotName))
					{
 						Debug.Log(item);
						string itemName = item;
						if(!itemNames.Contains(itemName))
							itemNames.Add(itemName);
					}
				}
				// The buffer is reused for every slot, so it is cleared here; otherwise names from
				// earlier slots would carry over.
				currentItemName.Clear();
				i++;
	        }
			itemNames.Sort();
			return itemNames;
		}
		
		public override void RefreshClothingSlot (AvatarClothingSlot clothingSlot, bool updateSkinTint)
		{	
			List<string> currentItemName = new List<string>();
			
			int i = 0;
			foreach (Slot slot in skeletonAnimation.skeleton.Slots)
			{
				skeletonAnimation.skeleton.Skin.FindNamesForSlot(i, currentItemName);
				foreach(string item in currentItemName)
				{
					// Every skeleton slot whose skin holds an attachment with exactly this name
					// gets it set, so one item can fill several slots.
					if(clothingSlot.item == item)
					{
						skeletonAnimation.skeleton.SetAttachment(slot.Data.Name, item);
					}
				}
				currentItemName.Clear();
				i++;
	        }
			// The hair tint is reapplied on every refresh, but the skin tint only when the caller
			// asks for it.
			SetHairTint();
			if(updateSkinTint)
				SetSkinTint();
					
		}
		
	}

}
