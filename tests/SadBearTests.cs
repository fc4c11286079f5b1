/*
 * Builds the Sad Bear story in code from scene prefabs, a map and per-stage tutorials, then
 * follows the path from the first scene through the map choices to the final scene. ScenePrefab
 * makes one prefab per stage holding six friends and their emotion sprites, MapOf makes the map's
 * nine points and three option colliders, and Story wires these into a SadBearSceneManager. Tests
 * move the story on by closing tutorials, calling handlers by message name and running time, then
 * read the current scene through Current and Shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SadBearTests
{
	/// <summary>
	/// Each friend's name is used for its child object, its sprites, its "&lt;friend&gt;behind"
	/// object and any scene field of the same name, and in the final check of who was met.
	/// </summary>
	static readonly string[] friends = { "bird", "cat", "fox", "frog", "lizard", "mouse" };

	/// <summary>A story scene prefab: its tap collider first, the avatar, the friends (each with its emotions) and the hidden stand-ins.</summary>
	static GameObject ScenePrefab<T>(string name) where T : SceneBase
	{
		GameObject prefab = Host.Prefab(name);
		prefab.AddComponent<UIPanel>();
		Scene.Add<BoxCollider2D>("tap", prefab);
		T scene = prefab.AddComponent<T>();
		scene.avatar = Scene.AvatarDresserOn(Scene.Go("Avatar", prefab), false);
		scene.sfxClip = new AudioClip();
		foreach (string friend in friends)
		{
			CharacterEmotions emotions = Scene.Add<CharacterEmotions>(friend, prefab);
			emotions.uiSprite = emotions.gameObject.AddComponent<UI2DSprite>();
			emotions.characterSprites = new List<Sprite>();
			// Four sprites per friend in the order sad, ok, happy, stoked; after the friend's
			// Happy handler the test expects the "ok" one.
			foreach (string state in new[] { "sad", "ok", "happy", "stoked" }) emotions.characterSprites.Add(Scene.Sprite(friend + " " + state));
			Scene.Go(friend + "behind", prefab);
			// Reflection sets a public field named after the friend, when the scene type has one,
			// to that friend's object.
			if (typeof(T).GetField(friend) != null) typeof(T).GetField(friend).SetValue(scene, emotions.gameObject);
		}
		Scene.Go("birdOnRail", prefab);
		// The casts go through object because scene has the generic type T.
		if (scene is SadBearScene1)
		{
			((SadBearScene1)(object)scene).bear = Scene.Go("bear", prefab);
			((SadBearScene1)(object)scene).bear.AddComponent<BoxCollider2D>();
			Scene.Add<UIPlayTween>("walk", prefab);
		}
		if (scene is SadBearSceneFinal)
		{
			((SadBearSceneFinal)(object)scene).bg = Scene.Add<UI2DSprite>("bg", prefab);
			((SadBearSceneFinal)(object)scene).bgs = new List<Sprite> { Scene.Sprite("fair"), Scene.Sprite("playground"), Scene.Sprite("beach") };
		}
		return prefab;
	}

	static Map MapOf(GameObject parent)
	{
		Map map = Scene.Add<Map>("Map", parent);
		map.avatarContainer = Scene.Go("Walker");
		map.mapPoints = new Transform[9];
		// Nine points at (10·i, i); the walker is expected to end on the chosen option collider's
		// position instead.
		for (int i = 0; i < 9; i++) { map.mapPoints[i] = Scene.Go("Point" + i).transform; map.mapPoints[i].position = new Vector3(i * 10, i); }
		map.optionColliders = new GameObject[3];
		// All three options start disabled; the map is expected to enable only those open at the
		// current stage.
		for (int i = 0; i < 3; i++) { map.optionColliders[i] = Scene.Go("Option" + i); map.optionColliders[i].AddComponent<BoxCollider2D>().enabled = false; }
		map.tutorial = Scene.Tutorial("bearmap", null, false);
		return map;
	}

	static SadBearSceneManager Story()
	{
		SadBearSceneManager m = Scene.Add<SadBearSceneManager>("SadBear");
		// Seven story scenes, then three End copies, ten in all, with the tutorial ids below in
		// the same order; the story data pairs stage n with scenes[n − 1], so stages 8, 9 and 10
		// end at the fair, playground and beach.
		m.scenes = new List<GameObject> { ScenePrefab<SadBearScene1>("Meet"), ScenePrefab<SadBearScene02>("Cat"), ScenePrefab<SadBearScene03>("Bird"),
			ScenePrefab<SadBearScene04>("Fox"), ScenePrefab<SadBearScene05>("Frog"), ScenePrefab<SadBearScene06>("Mouse"), ScenePrefab<SadBearScene07>("Lizard") };
		for (int i = 0; i < 3; i++) m.scenes.Add(ScenePrefab<SadBearSceneFinal>("End"));
		m.tutorials = new List<Tutorial>();
		foreach (string id in new[] { "bearmeet", "bearcat", "bearbird", "bearfox", "bearfrog", "bearmouse", "bearlizard", "bearfair", "bearplayground", "bearbeach" })
			m.tutorials.Add(Scene.Tutorial(id, null, false));
		m.map = MapOf(m.gameObject);
		m.map.sceneManager = m;
		m.map.gameObject.SetActive(false);
		m.scenePanel = Scene.Go("ScenePanel").transform;
		m.animations = Scene.Go("Animations");
		m.animations.SetActive(false);
		m.talkTimebutton = Scene.Go("TalkTime");
		m.camButton = Scene.Go("Camera");
		return m;
	}

	/// <summary>
	/// The scene instance currently spawned under the scene panel.
	/// </summary>
	static SceneBase Current(SadBearSceneManager m) { return m.scenePanel.GetComponentInChildren<SceneBase>(); }
	static bool Shows(SceneBase scene, string friend) { return scene.transform.FindChild(friend).gameObject.activeSelf; }

	[Theory]
	[InlineData(new[] { 2, 1, 2, 3 }, new[] { 3, 4, 7, 10 }, "bird fox lizard", "beach", "SadBear_Beach")]
	[InlineData(new[] { 1, 2, 1, 1 }, new[] { 2, 5, 6, 8 }, "cat frog mouse", "fair", "SadBear_Fairground")]
	public void Story_goes_from_scene_to_map_to_the_chosen_scene_and_ends_with_every_friend(int[] choices, int[] stages, string met, string background, string music)
	{
		using (Scene s = new Scene())
		{
			SadBearSceneManager m = Story();
			s.Frames(1);
			SceneBase scene = Current(m);
			Assert.Same(m.tutorials[0], scene.tutorial);
			Assert.Same(scene.gameObject, scene.tutorial.messageSubscriber);
			Assert.False(scene.avatar.animated || m.talkTimebutton.activeSelf || m.camButton.activeSelf);
			Assert.Same(scene.sfxClip, SoundManager.playing[SoundManager.playing.Count - 1].clip);
			s.Run(1.5f);
			Assert.True(m.animations.activeSelf);
			((SadBearScene1)scene).HandleTapBear();
			Assert.Empty(SoundManager.playing);
			Assert.False(((SadBearScene1)scene).bear.GetComponent<Collider2D>().enabled);

			// Each leg closes the scene's tutorial and expects the scene destroyed and the map
			// shown with the chosen option enabled, option 3 only on the last leg; after the pick
			// and 1.1 s, the next stage's scene is expected.
			for (int leg = 0; leg < 4; leg++)
			{
				scene.tutorial.ShowNextMessage();
				s.Frames(1);
				Assert.True(scene == null);
				Assert.True(m.map.gameObject.activeSelf);
				Assert.True(m.map.optionColliders[choices[leg] - 1].GetComponent<Collider2D>().enabled);
				Assert.Equal(leg == 3, m.map.optionColliders[2].GetComponent<Collider2D>().enabled);
				Host.Call(m.map, "HandleChooseOption" + choices[leg]);
				Assert.False(m.map.optionColliders[0].GetComponent<Collider2D>().enabled);
				s.Run(1.1f);
				Assert.Equal(m.map.optionColliders[choices[leg] - 1].transform.position, m.map.avatarContainer.transform.position);
				Assert.False(m.map.gameObject.activeSelf);
				scene = Current(m);
				Assert.Equal(stages[leg], scene.stage);
				if (leg == 3) break;
				// Both tables are indexed by stage − 2, so stage 3 gives "bird" and HandleTapBird;
				// a tap is expected to show the friend and destroy birdOnRail for the bird, or
				// "<friend>behind" for the others.
				string friend = new[] { "cat", "bird", "fox", "fox", "mouse", "lizard" }[scene.stage - 2];
				string handler = new[] { "Cat", "Bird", "Fox", "Fox", "Mouse", "Mouse" }[scene.stage - 2];
				Assert.False(Shows(scene, friend));
				scene.SendMessage("HandleTap" + handler);
				s.Frames(1);
				Assert.True(Shows(scene, friend) && scene.transform.FindChild(friend == "bird" ? "birdOnRail" : friend + "behind") == null);
				Assert.False(scene.GetComponentInChildren<BoxCollider2D>().enabled);
				scene.SendMessage(handler + "Happy");
				Assert.Equal(friend + " ok", scene.transform.FindChild(friend).GetComponent<UI2DSprite>().sprite2D.name);
			}
			// In the final scene only the friends met on the way are expected visible, with
			// background and music set by the last stage.
			foreach (string friend in friends)
				Assert.Equal(met.Contains(friend), Shows(scene, friend));
			Assert.Equal(background, ((SadBearSceneFinal)scene).bg.sprite2D.name);
			Assert.Equal(music, SoundManager.connection);
			Assert.True(scene.tutorial.gameObject.activeSelf);
			scene.tutorial.ShowNextMessage();
			Assert.True(m.talkTimebutton.activeSelf && m.camButton.activeSelf);
			m.HandleTalkTimeButton();
			Assert.Equal("Back To Happy Bear", UnityEngine.Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
		}
	}

	/// <summary>
	/// Each row is stage, option and expected next stage: from stage 2, option 2 leads to 5, and
	/// from stage 6, option 2 leads to 9.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 2)]
	[InlineData(2, 2, 5)]
	[InlineData(5, 1, 6)]
	[InlineData(6, 2, 9)]
	public void Map_sends_each_choice_to_the_next_leg_of_the_story(int stage, int choice, int next)
	{
		using (Scene s = new Scene())
		{
			Map map = MapOf(null);
			int chosen = 0;
			map.OnMapComplete += n => chosen = n;
			map.ShowUserChoice(stage);
			Assert.Equal("SadBear_Intro_Map", SoundManager.connection);
			Host.Call(map, "HandleChooseOption" + choice);
			s.Run(1.1f);
			Assert.Equal(next, chosen);
			// After a choice, the map tutorial is expected to show the second "bearmap" string.
			Assert.Equal(StringStore.Instance.GetStrings("bearmap")[1], map.tutorial.messageLabel.text);
		}
	}
}
