/*
 * Builds the Mr Calm avatar builder and game from components in code, then checks them against
 * timed runs. Skeleton and Dresser make a clothed avatar, Problem and Game assemble the whole
 * game, and Screen, Item and Playing let tests drive touches and read animations. Solve skips
 * dragging by messaging a problem directly. Each test runs inside a using Scene block, advancing
 * with Frames or Run before asserting on state, animation names, saved files or sound.
 */
using System.Collections.Generic;
using System.IO;
using EldeRex.Avatar;
using Spine;
using UnityEngine;
using Xunit;

/// <summary>Records the hover messages a calming item sends.</summary>
public class HoverRecorder : MonoBehaviour
{
	/// <summary>
	/// Each hover message adds "in &lt;item&gt;" or "out &lt;item&gt;", and tests compare the whole
	/// list, so both order and count matter.
	/// </summary>
	public List<string> got = new List<string>();
	/// <summary>
	/// Called through SendMessage by name, so these private methods are only reached while their
	/// names stay exactly as written.
	/// </summary>
	void CalmingItemHoverIn(GameObject item) { got.Add("in " + item.name); }
	void CalmingItemHoverOut(GameObject item) { got.Add("out " + item.name); }
}

public class MrCalmTests
{
	/// <summary>
	/// Overwritten on every Skeleton call, so it holds the most recently built data; the builder
	/// test reads it after building just one avatar.
	/// </summary>
	static SkeletonData data;

	/// <summary>Art for Mr Calm, the baby and the window: shirt and hat attachments named "&lt;item&gt;_&lt;slot&gt;", and every animation.</summary>
	static SkeletonAnimation Skeleton(GameObject go)
	{
		data = new SkeletonData();
		// Slot i receives every name in items[i]; blue_Shirt sits under both Shirt and Sleeve, and
		// choosing it is expected to dress both, though no clothing slot names Sleeve.
		string[] slots = { "Shirt", "Hat", "Sleeve" };
		string[][] items = { new[] { "red_Shirt", "blue_Shirt" }, new[] { "cap_Hat", "bowler_Hat" }, new[] { "blue_Shirt" } };
		for (int i = 0; i < 3; i++)
		{
			data.Slots.Add(new SlotData(slots[i]));
			foreach (string item in items[i]) data.DefaultSkin.AddAttachment(i, item);
		}
		foreach (string name in new[] { "Angry Intro", "Angry_04", "Angry_03", "Angry_02", "Angry_01", "Hungry_from_03", "cheese_eating", "cheese_waiting", "crying", "Receiving dummy & chuckle", "Single dummy suck", "window opening" })
			data.Animations.Add(new Spine.Animation(name, 1));
		// "Angry Intro" switches slot 0 to "001_Shirt"; the builder test expects that name to
		// become "blue_Shirt" once the blue shirt is chosen.
		data.Animations[0].Timelines.Add(new AttachmentTimeline { SlotIndex = 0, AttachmentNames = new[] { "001_Shirt" } });
		SkeletonAnimation a = go.AddComponent<SkeletonAnimation>();
		a.skeletonDataAsset = new SkeletonDataAsset { skeletonData = data };
		return a;
	}

	static MrCalmDresser Dresser(GameObject go)
	{
		MrCalmDresser d = go.AddComponent<MrCalmDresser>();
		d.init = false;
		d.skeletonAnimation = Skeleton(go);
		d.clothingSlots.Add(new AvatarClothingSlot { slotName = "Shirt", title = "Shirts", item = "red_Shirt" });
		d.clothingSlots.Add(new AvatarClothingSlot { slotName = "Hat", title = "Hats", item = "cap_Hat" });
		return d;
	}


	/// <summary>
	/// Each problem starts inactive at (x, 0) with its own collider and a CalmableItem that accepts
	/// one item type and messages its own object, so T and any recorder added later receive the
	/// calls.
	/// </summary>
	static GameObject Problem<T>(string name, CalmingItem.CalmingObjectType type, float x) where T : Component
	{
		GameObject go = Scene.Go(name);
		go.transform.position = new Vector3(x, 0);
		go.AddComponent<T>();
		go.AddComponent<BoxCollider>();
		CalmableItem calmable = go.AddComponent<CalmableItem>();
		calmable.recievableType = type;
		calmable.objectsToMessage = new[] { go };
		go.SetActive(false);
		return go;
	}

	static MrCalmGameManager Game()
	{
		Camera cam = Scene.Add<Camera>("UICamera");
		cam.transform.position = new Vector3(0, 0, -10);
		GameObject calm = Scene.Go("MrCalm");
		Dresser(calm);
		calm.AddComponent<MrCalmAnimator>();
		MrCalm mrCalm = calm.AddComponent<MrCalm>();
		MrCalmGameManager m = Scene.Add<MrCalmGameManager>("GameManager");
		m.mrCalm = mrCalm;
		m.mrCalmCloud = Dresser(Scene.Go("Cloud"));
		m.mrCalmLights = Scene.Add<MrCalmLights>("Lights");
		GameObject[] lights = new GameObject[4];
		// Four lights with only Light4 on; the baby test expects light04 destroyed and light03
		// shown after the first calm step, and light01 shown after the third.
		for (int i = 0; i < 4; i++) { lights[i] = Scene.Go("Light" + (i + 1), m.mrCalmLights.gameObject); lights[i].SetActive(i == 3); }
		m.mrCalmLights.light01 = lights[0]; m.mrCalmLights.light02 = lights[1]; m.mrCalmLights.light03 = lights[2]; m.mrCalmLights.light04 = lights[3];
		m.whiteSprite = Scene.Add<tk2dSlicedSprite>("White");
		m.tkcamera = Scene.Add<tk2dCamera>("tkCamera");
		Scene.Add<BoneComponent>("Bone");
		m.baby = Problem<Baby>("Baby", CalmingItem.CalmingObjectType.Dummy, 1);
		Baby baby = m.baby.GetComponent<Baby>();
		baby.mrCalm = mrCalm;
		baby.dummy = Scene.Go("BabyDummy", m.baby);
		Skeleton(m.baby);
		m.splinter = Problem<Splinter>("Splinter", CalmingItem.CalmingObjectType.Tweezers, 2);
		Splinter splinter = m.splinter.GetComponent<Splinter>();
		splinter.mrCalm = mrCalm;
		splinter.splinterSprite = Scene.Go("Splinter", m.splinter);
		splinter.splinterSpriteHeld = Scene.Go("Held", m.splinter);
		splinter.splinterSpriteHeld.SetActive(false);
		splinter.pull = new AudioClip();
		m.splinter.AddComponent<Swell>();
		m.fly = Scene.Go("Fly");
		m.fly.SetActive(false);
		Fly fly = m.fly.AddComponent<Fly>();
		fly.mrCalm = mrCalm;
		fly.flyOutPoint = Scene.Go("Out").transform;
		fly.flyOutPoint.position = new Vector3(20, 20);
		fly.flyPoints = new[] { Scene.Go("P1"), Scene.Go("P2") };
		m.windowLock = Problem<Lock>("WindowLock", CalmingItem.CalmingObjectType.Key, 3);
		m.windowLock.GetComponent<Lock>().fly = fly;
		m.windowLock.GetComponent<Lock>().windowAndKey = Skeleton(Scene.Go("Window"));
		m.bump = Problem<Bump>("Bump", CalmingItem.CalmingObjectType.Ice, 4);
		Bump bump = m.bump.GetComponent<Bump>();
		bump.mrCalm = mrCalm;
		bump.bumpRenderer = m.bump.AddComponent<MeshRenderer>();
		bump.icePackAnimation = Scene.Go("IcePack");
		bump.icePackAnimation.SetActive(false);
		m.bump.AddComponent<Swell>();
		m.pimple = Problem<Pimple>("Pimple", CalmingItem.CalmingObjectType.Cream, 5);
		Pimple pimple = m.pimple.GetComponent<Pimple>();
		pimple.mrCalm = mrCalm;
		pimple.tube = Scene.Go("Tube");
		pimple.tube.SetActive(false);
		pimple.cream = Scene.Add<tk2dSprite>("Cream").gameObject;
		pimple.pimple = Scene.Go("PimpleSpot", m.pimple);
		m.pimple.AddComponent<Swell>();
		m.mouth = Problem<Mouth>("Mouth", CalmingItem.CalmingObjectType.Cheese, 6);
		m.mouth.GetComponent<Mouth>().mrCalm = mrCalm;
		int n = 0;
		// One calming item per enum value, named after the value so Item can find it, stacked at x
		// -3 with y 0, 1, 2 and so on in enum order; only Cheese gets a Cheese component.
		foreach (CalmingItem.CalmingObjectType type in System.Enum.GetValues(typeof(CalmingItem.CalmingObjectType)))
		{
			CalmingItem item = Scene.Add<CalmingItem>(type.ToString());
			item.objectType = type;
			item.transform.position = new Vector3(-3, n++);
			if (type == CalmingItem.CalmingObjectType.Cheese) item.gameObject.AddComponent<Cheese>().mrCalmAnimator = calm.GetComponent<MrCalmAnimator>();
		}
		m.talktimeButton = Scene.Go("TalkTime");
		m.camButton = Scene.Go("Camera");
		m.tutImage = Scene.Go("TutImage");
		return m;
	}

	/// <summary>
	/// Turns a world point into pixels: viewport (0.5, 0.5) on a 1024×768 screen gives (512, 384).
	/// </summary>
	static Vector2 Screen(Vector3 world)
	{
		Vector3 v = Object.FindObjectOfType<Camera>().WorldToViewportPoint(world);
		return new Vector2(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height);
	}

	/// <summary>
	/// Relies on Game naming each item after its type; GameObject.Find only returns active objects.
	/// </summary>
	static tk2dUIItem Item(string type) { return GameObject.Find(type).GetComponent<tk2dUIItem>(); }
	static string Playing(MrCalmGameManager m) { return m.mrCalm.GetComponent<SkeletonAnimation>().AnimationName; }

	[Fact]
	public void Builder_dresses_Mr_Calm_and_saves_the_outfit_he_comes_back_in()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			MrCalmAvatarBuilderUI ui = Scene.Add<MrCalmAvatarBuilderUI>("Builder");
			ui.avatar = Dresser(Scene.Go("MrCalm"));
			ui.iconSprites = new List<Sprite> { Scene.Sprite("blue_Shirt"), Scene.Sprite("red_Shirt"), Scene.Sprite("cap_Hat") };
			ui.tabButtonPrefab = Host.Prefab("Tab");
			Scene.Add<UI2DSprite>("Icon", ui.tabButtonPrefab);
			ui.panelPrefab = Host.Prefab("Panel");
			Scene.Add<UIGrid>("Grid", ui.panelPrefab);
			ui.bodyItemButtonPrefab = Host.Prefab("Item");
			ui.bodyItemButtonPrefab.AddComponent<UIButton>();
			ui.bodyItemButtonPrefab.AddComponent<ClothingItembutton>();
			Scene.Add<UI2DSprite>("Icon", ui.bodyItemButtonPrefab);
			ui.clothingItemsPanelParent = Scene.Go("Panels").transform;
			ui.tabButtonParent = Scene.Add<UIGrid>("Tabs");
			ui.tabTitle = Scene.Add<UILabel>("Title");
			ui.audioClips = new[] { new AudioClip() };
			MrCalmBuilderSceneManager manager = Scene.Add<MrCalmBuilderSceneManager>("Manager");
			manager.mrCalm = ui.avatar;
			// After two frames the Shirts tab is expected open, its buttons named "<slot>_<item>"
			// with blue before red, the reverse of the order the attachments were added in, and
			// the Hat panel hidden.
			s.Frames(2);
			Assert.Equal("Shirts", ui.tabTitle.text);
			Transform shirts = ui.clothingItemsPanelParent.FindChild("Shirt").GetChild(0);
			Assert.Equal(new[] { "Shirt_blue_Shirt", "Shirt_red_Shirt" }, new[] { shirts.GetChild(0).name, shirts.GetChild(1).name });
			Assert.Equal("blue_Shirt", shirts.GetChild(0).GetComponentInChildren<UI2DSprite>().sprite2D.name);
			Assert.False(ui.clothingItemsPanelParent.FindChild("Hat").gameObject.activeSelf);

			// Nine clicks alternate buttons 0 and 1, ending on 0; no encouragement is expected
			// yet, only after the tenth click below.
			for (int i = 0; i < 9; i++) UICamera.Click(shirts.GetChild(i % 2).gameObject);
			Assert.False(s.encouragement.gameObject.activeSelf);
			UICamera.Click(shirts.GetChild(0).gameObject);
			Assert.True(s.encouragement.gameObject.activeSelf);
			Assert.Equal("blue_Shirt", Scene.Worn(ui.avatar, "Shirt"));
			Assert.Equal("blue_Shirt", Scene.Worn(ui.avatar, "Sleeve"));
			Assert.Equal("blue_Shirt", ((AttachmentTimeline)data.Animations[0].Timelines[0]).AttachmentNames[0]);

			// Finishing is expected to write one "slot~item" line per clothing slot in slot order
			// and then load MrCalmGame.
			manager.AvatarBuilderDoneClicked();
			string file = Path.Combine(s.data, "Anna", "MrCalm", "mrcalm.txt");
			Assert.Equal(new[] { "Shirt~blue_Shirt", "Hat~cap_Hat" }, File.ReadAllLines(file));
			Assert.True(s.RunUntilLevel("MrCalmGame"));

			// Adds an unparseable line, a three-part line and a valid hat line; the new avatar is
			// expected to keep blue_Shirt and wear bowler_Hat.
			File.AppendAllText(file, "junk\nHat~bowler_Hat~x\nHat~bowler_Hat\n");
			GameObject prefab = Host.Prefab("MrCalmDresser");
			Dresser(prefab);
			Host.RegisterResource("MrCalmDresser", prefab);
			MrCalmDresser created = MrCalmDresser.CreateMrCalmAvatar(true);
			Assert.Equal("blue_Shirt", Scene.Worn(created, "Shirt"));
			Assert.Equal("bowler_Hat", Scene.Worn(created, "Hat"));
			File.Delete(file);
			created.LoadMrCalm();
			Assert.Equal("bowler_Hat", Scene.Worn(created, "Hat"));
		}
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void Game_starts_with_three_problems_in_the_saved_outfit_and_the_angry_intro(int seed)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Directory.CreateDirectory(Path.Combine(s.data, "Anna", "MrCalm"));
			File.WriteAllLines(Path.Combine(s.data, "Anna", "MrCalm", "mrcalm.txt"), new[] { "Hat~bowler_Hat" });
			Random.InitState(seed);
			MrCalmGameManager m = Game();
			s.Frames(1);
			GameObject[] problems = { m.baby, m.splinter, m.fly, m.bump, m.pimple, m.mouth };
			Assert.Equal(3, System.Array.FindAll(problems, p => p.activeSelf).Length);
			Assert.Equal(m.fly.activeSelf, m.windowLock.activeSelf);
			Assert.False(m.talktimeButton.activeSelf || m.camButton.activeSelf || m.tutImage.activeSelf);
			Assert.False(Object.FindObjectOfType<BoneComponent>().followZPosition);
			Assert.Equal("bowler_Hat", Scene.Worn(m.mrCalm.GetComponent<MrCalmDresser>(), "Hat"));
			Assert.Equal("bowler_Hat", Scene.Worn(m.mrCalmCloud, "Hat"));
			Assert.Equal("Angry Intro", Playing(m));
			s.Run(1.05f);
			// After the 1-second intro the test expects Angry_03, or Hungry_from_03 when the mouth
			// is one of the three problems.
			Assert.Equal(m.mouth.activeSelf ? "Hungry_from_03" : "Angry_03", Playing(m));
		}
	}

	[Fact]
	public void Calming_items_follow_the_touch_and_only_their_problem_takes_them()
	{
		using (Scene s = new Scene())
		{
			Random.InitState(1);
			MrCalmGameManager m = Game();
			HoverRecorder hover = m.baby.AddComponent<HoverRecorder>();
			s.Frames(1);
			m.baby.SetActive(true);
			tk2dUIItem tweezers = Item("Tweezers"), dummy = Item("Dummy");
			Vector3 home = tweezers.transform.position;
			tweezers.Press(Screen(home));
			tweezers.MoveTouch(Screen(m.baby.transform.position));
			s.Frames(2);
			Assert.Equal(m.baby.transform.position.x, tweezers.transform.position.x, 2);
			// The tweezers don't suit the baby, yet a hover-in is still expected; releasing sends
			// hover-out and puts them back where they started.
			Assert.Equal(new[] { "in Tweezers" }, hover.got);
			tweezers.Release();
			Assert.Equal(new[] { "in Tweezers", "out Tweezers" }, hover.got);
			Assert.Equal(home, tweezers.transform.position);

			dummy.Press(Screen(dummy.transform.position));
			dummy.MoveTouch(Screen(m.baby.transform.position));
			s.Frames(1);
			dummy.Release();
			s.Frames(1);
			// Unity's == reports a destroyed object as null, so this checks that the taken dummy
			// was destroyed.
			Assert.True(dummy == null);
			Assert.Equal("Receiving dummy & chuckle", m.baby.GetComponent<SkeletonAnimation>().AnimationName);
			tweezers.Press(Screen(home));
			tweezers.MoveTouch(Screen(m.baby.transform.position));
			s.Frames(1);
			// Once the baby has its dummy, the test expects a drag over it to leave the tweezers
			// at home.
			Assert.Equal(home, tweezers.transform.position);
			tweezers.Release();

			// Cheese reacts to pressing alone: when Mr Calm is hungry, pressing plays
			// cheese_waiting and releasing away from the mouth ends it.
			m.mrCalm.MakeHungry();
			Item("Cheese").Press(Screen(Item("Cheese").transform.position));
			Assert.Equal("cheese_waiting", Playing(m));
			Item("Cheese").Release();
			Assert.NotEqual("cheese_waiting", Playing(m));
		}
	}

	/// <summary>
	/// The spelling "Recieved" has to match the receiving methods, or no problem reacts.
	/// </summary>
	static void Solve(GameObject problem) { problem.SendMessage("CalmingItemRecieved"); }

	[Fact]
	public void Baby_splinter_and_pimple_calm_him_step_by_step_to_the_white_fade()
	{
		using (Scene s = new Scene())
		{
			MrCalmGameManager m = Game();
			s.Frames(1);
			foreach (GameObject p in new[] { m.baby, m.splinter, m.pimple }) p.SetActive(true);
			s.Frames(1);
			Solve(m.baby);
			Assert.False(m.baby.GetComponent<Baby>().dummy.activeSelf);
			// 0.3 s after the first calm step, anger is expected at 3 with Angry_03 and
			// encouragement shown; a second dummy for the baby leaves it at 3.
			s.Run(0.3f);
			Assert.Equal(3, m.mrCalm.angerLevel);
			Assert.Equal("Angry_03", Playing(m));
			Assert.True(s.encouragement.gameObject.activeSelf);
			s.Run(1);
			Assert.Equal("Single dummy suck", m.baby.GetComponent<SkeletonAnimation>().AnimationName);
			Assert.True(m.mrCalmLights.light04 == null && m.mrCalmLights.light03.activeSelf);
			Solve(m.baby);
			s.Run(0.3f);
			Assert.Equal(3, m.mrCalm.angerLevel);

			// Splinter: the held sprite shows at once, the pull clip is the latest sound 0.55 s
			// later, and after 3 s more anger is 2.
			Solve(m.splinter);
			Assert.True(m.splinter.GetComponent<Splinter>().splinterSpriteHeld.activeSelf);
			s.Run(0.55f);
			Assert.Same(m.splinter.GetComponent<Splinter>().pull, SoundManager.playing[SoundManager.playing.Count - 1].clip);
			s.Run(3);
			Assert.Equal(2, m.mrCalm.angerLevel);
			Assert.Equal("Angry_02", Playing(m));
			Assert.False(m.splinter.GetComponent<Splinter>().splinterSpriteHeld.activeSelf);

			// Pimple: the tube shows at once; 2.05 s later anger is 1 with tube and spot hidden,
			// and 0.6 s later the cream's alpha is 0.
			Solve(m.pimple);
			Assert.True(m.pimple.GetComponent<Pimple>().tube.activeSelf);
			s.Run(2.05f);
			Assert.Equal(1, m.mrCalm.angerLevel);
			Assert.Equal("Angry_01", Playing(m));
			Assert.False(m.pimple.GetComponent<Pimple>().tube.activeSelf || m.pimple.GetComponent<Pimple>().pimple.activeSelf);
			s.Run(0.6f);
			Assert.Equal(0, m.pimple.GetComponent<Pimple>().cream.GetComponent<tk2dSprite>().color.a);
			Assert.True(m.mrCalmLights.light01.activeSelf);

			// The fade is checked in stages: after 4.8 s the white is partly opaque with the
			// camera still at x 0, after 0.7 s more the camera is at x 200 with both buttons
			// shown, and after another 1.1 s the white is clear.
			s.Run(4.8f);
			Assert.InRange(m.whiteSprite.color.a, 0.2f, 0.8f);
			Assert.Equal(0, m.tkcamera.transform.position.x);
			s.Run(0.7f);
			Assert.Equal(200, m.tkcamera.transform.position.x);
			Assert.True(m.talktimeButton.activeSelf && m.camButton.activeSelf);
			s.Run(1.1f);
			Assert.Equal(0, m.whiteSprite.color.a);
			m.HandleTalkTime();
			Assert.Equal("Back to Mr Calm", Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
		}
	}

	[Fact]
	public void Window_bump_and_cheese_calm_him_with_their_own_timing()
	{
		using (Scene s = new Scene())
		{
			MrCalmGameManager m = Game();
			s.Frames(1);
			foreach (GameObject p in new[] { m.fly, m.windowLock, m.bump, m.mouth }) p.SetActive(true);
			Vector3 bumpScale = m.bump.transform.localScale;
			s.Frames(1);
			// Window: "window opening" plays at once, anger is 3 after 1.55 s, and 2.6 s later the
			// fly is at its out point (20, 20).
			Solve(m.windowLock);
			Assert.Equal("window opening", m.windowLock.GetComponent<Lock>().windowAndKey.AnimationName);
			s.Run(1.55f);
			Assert.Equal(3, m.mrCalm.angerLevel);
			s.Run(2.6f);
			Assert.Equal(new Vector3(20, 20), m.fly.transform.position);

			// Bump: its renderer hides and the ice pack shows at once; anger is 2 after 3.55 s,
			// and 1 s later the ice pack is destroyed and the bump back to its starting scale.
			Solve(m.bump);
			Assert.False(m.bump.GetComponent<Bump>().bumpRenderer.enabled);
			Assert.True(m.bump.GetComponent<Bump>().icePackAnimation.activeSelf);
			s.Run(3.55f);
			Assert.Equal(2, m.mrCalm.angerLevel);
			s.Run(1);
			Assert.True(m.bump.GetComponent<Bump>().icePackAnimation == null);
			Assert.Equal(bumpScale, m.bump.transform.localScale);

			// A second cheese straight after the first is expected not to count: anger falls to 1
			// once and is still 1 2.05 s later.
			Solve(m.mouth);
			Assert.Equal("cheese_eating", Playing(m));
			Solve(m.mouth);
			s.Run(2.05f);
			Assert.Equal(1, m.mrCalm.angerLevel);
			s.Run(2.05f);
			Assert.Equal(1, m.mrCalm.angerLevel);
		}
	}
}
