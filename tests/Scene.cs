using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part in a test: a fresh data folder, the prefabs the game loads from Resources, the
/// scene hook that records (and builds) each level, and helpers that build objects as the editor
/// would.
/// </summary>
public class Scene : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> levels = new List<string>();
	public readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
	public UILabel encouragement;

	public Scene()
	{
		Directory.CreateDirectory(data);
		Host.Reset(data);
		Host.SceneHook = level => { levels.Add(level); Action build; if (builders.TryGetValue(level, out build)) build(); };
		User.UserId = "default";
		HomeScreen.IAP1 = HomeScreen.IAP2 = HomeScreen.IAP3 = false;
		GoogleIABListener.items.Clear();
		UICamera.hoveredObject = null;
		Host.RegisterResource("LoadingUI", LoadingUI());
		Host.RegisterResource("TalkTime", TalkTimePrefab());
		encouragement = Add<UILabel>("Encouragement");
		Add<TutorialEncorage>("TutorialEncorage").label = encouragement;
		encouragement.gameObject.SetActive(false);
	}

	public void Dispose()
	{
		try { Directory.Delete(data, true); } catch (IOException) { }
	}

	public void Frames(int count) { for (int i = 0; i < count; i++) Host.Step(); }
	public void Run(float seconds) { Host.Run(seconds); }
	public string Level { get { return levels.Count == 0 ? null : levels[levels.Count - 1]; } }

	/// <summary>Runs frames until the level has loaded (at most ten seconds).</summary>
	public bool RunUntilLevel(string level)
	{
		for (int i = 0; i < 300 && Level != level; i++) Host.Step();
		return Level == level;
	}

	/// <summary>Makes a profile and makes it the current one.</summary>
	public void Profile(string name)
	{
		User.UserId = name;
		User.Save();
	}

	public static GameObject Go(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
	public static T Add<T>(string name, Component parent) where T : Component { return Add<T>(name, parent.gameObject); }

	public static Sprite Sprite(string name, int width = 10, int height = 10)
	{
		Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// Art for an avatar: slots Hat, Hair and Body; skin attachments "&lt;slot&gt;_&lt;item&gt;"; an
	/// animation whose attachment keys are "001_Hat" and "002_Hair".
	/// </summary>
	public static Spine.SkeletonData AvatarSkeleton()
	{
		Spine.SkeletonData data = new Spine.SkeletonData();
		string[][] items = { new[] { "red", "blue", "newcrown" }, new[] { "long", "short" }, new[] { "plain" } };
		string[] slots = { "Hat", "Hair", "Body" };
		for (int i = 0; i < slots.Length; i++)
		{
			data.Slots.Add(new Spine.SlotData(slots[i]));
			foreach (string item in items[i]) data.DefaultSkin.AddAttachment(i, slots[i] + "_" + item);
		}
		Spine.Animation idle = new Spine.Animation("Idle", 1);
		idle.Timelines.Add(new Spine.AttachmentTimeline { SlotIndex = 0, AttachmentNames = new[] { "001_Hat", "Hat_red" } });
		idle.Timelines.Add(new Spine.AttachmentTimeline { SlotIndex = 1, AttachmentNames = new[] { "002_Hair" } });
		data.Animations.Add(idle);
		return data;
	}

	/// <summary>An avatar prefab as the editor would make it: a dresser on its skeleton, wearing a red hat.</summary>
	public static GameObject AvatarPrefab(bool init = false)
	{
		GameObject prefab = Host.Prefab("Avatar");
		AvatarDresserOn(prefab, init);
		return prefab;
	}

	public static EldeRex.Avatar.AvatarDresser AvatarDresserOn(GameObject go, bool init)
	{
		EldeRex.Avatar.AvatarDresser dresser = go.AddComponent<EldeRex.Avatar.AvatarDresser>();
		dresser.skeletonAnimation = go.AddComponent<SkeletonAnimation>();
		dresser.skeletonAnimation.skeletonDataAsset = new SkeletonDataAsset { skeletonData = AvatarSkeleton() };
		dresser.init = init;
		dresser.emotion = "happy";
		foreach (string slot in new[] { "Hat", "Hair", "SkinOptions", "HairOptions" })
			dresser.clothingSlots.Add(new EldeRex.Avatar.AvatarClothingSlot { slotName = slot, title = slot + " title", item = slot == "Hat" ? "red" : "" });
		dresser.skinTints.Add(new EldeRex.Avatar.AvatarBuilderSkinTint { skinColor = new Color(0.8f, 0.6f, 0.4f), buttonColor = Color.white });
		dresser.hairTints.Add(new EldeRex.Avatar.AvatarBuilderSkinTint { skinColor = new Color(0.2f, 0.1f, 0f) });
		dresser.skinSlots.Add("Body");
		dresser.hairSlots.Add("Hair");
		return dresser;
	}

	/// <summary>The attachment the avatar shows on the slot.</summary>
	public static string Worn(EldeRex.Avatar.AvatarDresser avatar, string slot) { return avatar.skeletonAnimation.skeleton.FindSlot(slot).Attachment.Name; }

	/// <summary>A saved avatar file in the current profile's folder (Avatars or Friends), with a name and, if given, a position.</summary>
	public static string AvatarFile(string folder, string file, string name, string position = null)
	{
		string path = Path.Combine(User.PersistentDataFolder, folder, file);
		File.WriteAllLines(path, position == null ? new[] { "name~" + name } : new[] { "name~" + name, "position~" + position });
		return path;
	}

	/// <summary>A tutorial with the given id, sending its messages to the subscriber.</summary>
	public static Tutorial Tutorial(string id, GameObject subscriber = null, bool active = true)
	{
		Tutorial t = Add<Tutorial>(id + " tutorial");
		t.id = id;
		t.messageSubscriber = subscriber;
		t.messageLabel = Add<UILabel>("Message", t);
		t.gameObject.SetActive(active);
		return t;
	}

	/// <summary>The host drags the item (or its clone) to a world position and drops it on the named object, or on nothing.</summary>
	public static UIDragDropItem Drop(Component from, string onto, Vector3 at)
	{
		UIDragDropItem dragged = from.GetComponent<UIDragDropItem>().StartDrag();
		dragged.DragTo(at);
		UICamera.hoveredObject = onto == null ? null : GameObject.Find(onto);
		dragged.Drop();
		return dragged;
	}

	/// <summary>Presses talk time's button on the talk time that is open.</summary>
	public static void PressTalkTimeButton()
	{
		UICamera.Click(UnityEngine.Object.FindObjectOfType<TalkTimeUI>().gameObject);
	}

	static GameObject LoadingUI()
	{
		GameObject ui = Host.Prefab("LoadingUI");
		LoadingScreen loading = ui.AddComponent<LoadingScreen>();
		loading.bgSpr = Add<UI2DSprite>("Background", ui);
		loading.loadingWheel = Go("LoadingWheel", ui);
		return ui;
	}

	static GameObject TalkTimePrefab()
	{
		GameObject root = Host.Prefab("TalkTime");
		TalkTime talkTime = root.AddComponent<TalkTime>();
		talkTime.uiInstance = Add<TalkTimeUI>("Button", root);
		talkTime.uiInstance.buttonLabel = Add<UILabel>("Label", talkTime.uiInstance);
		talkTime.uiInstance.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(talkTime.uiInstance, "ButtonPressed"));
		return root;
	}
}
