using Spine;
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

namespace EldeRex.Avatar
{
	/// <summary>
	/// Dresses an avatar's skeleton: one item per clothing slot, skin and hair tints, width, name and
	/// emotion. Avatars are saved as "key~value" lines in the current profile folder: the child's own
	/// in Avatars/default.txt, family members in Avatars/, friends in Friends/.
	/// </summary>
	public class AvatarDresser : MonoBehaviour
	{
		public delegate void AvatarEvent();

		/// <summary>
		/// Raised once, on the first frame after the dresser's Start, so every Start of the scene
		/// has run and its subscribers are attached.
		/// </summary>
		public event AvatarEvent OnAvatarReady;
		public event AvatarEvent OnAvatarLoaded;

		public List<AvatarClothingSlot> clothingSlots = new List<AvatarClothingSlot>();
		public List<AvatarBuilderSkinTint> skinTints = new List<AvatarBuilderSkinTint>();
		public List<AvatarBuilderSkinTint> hairTints = new List<AvatarBuilderSkinTint>();
		/// <summary>Skeleton slots that take the skin tint and the hair tint.</summary>
		public List<string> skinSlots = new List<string>();
		public List<string> hairSlots = new List<string>();
		public SkeletonAnimation skeletonAnimation;

		public string avatarName = string.Empty;
		public string emotion = string.Empty;
		public bool isFriend;
		/// <summary>When set, the dresser loads the child's own avatar once it is ready.</summary>
		public bool init = true;
		public bool animated = true;

		private string fileName = Guid.NewGuid().ToString() + ".txt";
		private bool ready;
		private float xScalePercentage = 1f;
		private Color skinTint = Color.white;
		private Color hairTint = Color.white;
		private Vector2 familyCirclePosition;

		/// <summary>0 is the narrowest avatar (80% wide), 1 full width; it scales the skeleton only.</summary>
		public float XScalePercentage
		{
			get { return xScalePercentage; }
			set
			{
				xScalePercentage = value;
				skeletonAnimation.skeleton.ScaleX = 0.8f + 0.2f * value;
			}
		}

		public Vector2 FamilyCirclePosition
		{
			get { return familyCirclePosition; }
			set { familyCirclePosition = value; }
		}

		/// <summary>Full path, worked out from the current profile folder each time.</summary>
		public string AvatarSaveFileName
		{
			get { return Path.Combine(Path.Combine(User.PersistentDataFolder, isFriend ? "Friends" : "Avatars"), fileName); }
		}

		void Update()
		{
			skeletonAnimation.enabled = animated;
			if (ready)
				return;
			ready = true;
			foreach (AvatarClothingSlot slot in clothingSlots)
				RefreshClothingSlot(slot, false);
			SetSkinTint();
			SetHairTint();
			if (OnAvatarReady != null)
				OnAvatarReady();
			if (init)
				LoadUserAvatar();
		}

		/// <summary>Item names of the slot: its skin attachments are named "&lt;slot&gt;_&lt;item&gt;".</summary>
		public virtual List<string> ItemsAvalableForSlot(string clothingSlotName)
		{
			List<string> names = new List<string>();
			List<string> itemNames = new List<string>();
			int slotIndex = skeletonAnimation.skeleton.Slots.FindIndex(s => s.Data.Name == clothingSlotName);
			if (slotIndex >= 0)
				skeletonAnimation.skeleton.Skin.FindNamesForSlot(slotIndex, names);
			foreach (string name in names)
			{
				string item = name.Substring(Math.Min(name.Length, clothingSlotName.Length + 1));
				if (name.StartsWith(clothingSlotName + "_") && !itemNames.Contains(item))
					itemNames.Add(item);
			}
			itemNames.Sort();
			return itemNames;
		}

		/// <summary>Shows the slot's item on the skeleton slot of the same name, if there is one.</summary>
		public virtual void RefreshClothingSlot(AvatarClothingSlot clothingSlot, bool updateSkinTint)
		{
			if (skeletonAnimation.skeleton.FindSlot(clothingSlot.slotName) == null)
				return;
			skeletonAnimation.skeleton.SetAttachment(clothingSlot.slotName, string.IsNullOrEmpty(clothingSlot.item) ? null : clothingSlot.FullDataName);
			SetHairTint();
			if (updateSkinTint)
				SetSkinTint();
		}

		/// <summary>A slot name the avatar does not have is ignored.</summary>
		public void ChangeClothes(string slotName, string item, bool updateSkinTint)
		{
			AvatarClothingSlot slot = clothingSlots.Find(s => s.slotName == slotName);
			if (slot == null)
				return;
			slot.item = item;
			RefreshClothingSlot(slot, updateSkinTint);
		}

		public string GetSlotTitle(string slotName)
		{
			AvatarClothingSlot slot = clothingSlots.Find(s => s.slotName == slotName);
			return slot == null ? slotName : slot.title;
		}

		public void SetSkinTintColor(Color color)
		{
			skinTint = color;
			SetSkinTint();
		}

		public void SetHairTintColor(Color color)
		{
			hairTint = color;
			SetHairTint();
		}

		public void SetSkinTint()
		{
			Tint(skinSlots, skinTint);
		}

		public void SetHairTint()
		{
			Tint(hairSlots, hairTint);
		}

		private void Tint(List<string> slotNames, Color color)
		{
			foreach (string slotName in slotNames)
			{
				Slot slot = skeletonAnimation.skeleton.FindSlot(slotName);
				if (slot == null)
					continue;
				slot.r = color.r;
				slot.g = color.g;
				slot.b = color.b;
				slot.a = color.a;
			}
		}

		public void SetEmotion(string newEmotion)
		{
			emotion = newEmotion;
		}

		public void LoadUserAvatar()
		{
			isFriend = false;
			LoadAvatar(Path.Combine(Path.Combine(User.PersistentDataFolder, "Avatars"), "default.txt"));
		}

		/// <summary>
		/// Takes the file's name, and the friend flag from its folder, so the avatar saves back to the
		/// same file. A missing file leaves the avatar as it is; OnAvatarLoaded is raised either way.
		/// </summary>
		public void LoadAvatar(string file)
		{
			fileName = Path.GetFileName(file);
			isFriend = Path.GetFileName(Path.GetDirectoryName(file)) == "Friends";
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string[] vals = line.Split('~');
					if (vals.Length == 2)
						SetValue(vals[0], vals[1]);
				}
			}
			if (OnAvatarLoaded != null)
				OnAvatarLoaded();
		}

		private void SetValue(string key, string value)
		{
			CultureInfo inG = CultureInfo.InvariantCulture;
			switch (key)
			{
				case "name":
					avatarName = value;
					break;
				case "emotion":
					emotion = value;
					break;
				case "height":
					XScalePercentage = float.Parse(value, inG);
					break;
				case "skin":
					SetSkinTintColor(ColorConverter.GetColorFromHex(value));
					break;
				case "hair":
					SetHairTintColor(ColorConverter.GetColorFromHex(value));
					break;
				case "position":
					string[] xy = value.Split(',');
					familyCirclePosition = new Vector2(float.Parse(xy[0], inG), float.Parse(xy[1], inG));
					break;
				default:
					ChangeClothes(key, value, false);
					break;
			}
		}

		public void SaveAvatar()
		{
			User.EnsurePersistentDataFolderExists();
			CultureInfo inG = CultureInfo.InvariantCulture;
			using (TextWriter writer = new StreamWriter(AvatarSaveFileName))
			{
				writer.WriteLine("name~" + avatarName);
				writer.WriteLine("emotion~" + emotion);
				writer.WriteLine("height~" + xScalePercentage.ToString(inG));
				writer.WriteLine("skin~" + ColorConverter.GetHexFromColor(skinTint));
				writer.WriteLine("hair~" + ColorConverter.GetHexFromColor(hairTint));
				writer.WriteLine("position~" + familyCirclePosition.x.ToString(inG) + "," + familyCirclePosition.y.ToString(inG));
				foreach (AvatarClothingSlot slot in clothingSlots)
					writer.WriteLine(string.Format("{0}~{1}", slot.slotName, slot.item));
			}
		}
	}
}
