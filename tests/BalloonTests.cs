/*
 * Builds the balloon game scene by hand, steps it frame by frame or by seconds through the Scene
 * helper, and checks state after calls to the game's handlers. The first test follows one released
 * balloon through its climb and the camera's rise, its slowdown in the sky, dragging by the mouse
 * follower, and the camera's return once all five balloons are gone. The second test throws
 * marbles from the catapult and pops every balloon, which ends on the home screen. The third test
 * checks the mouse follower on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BalloonTests
{
	/// <summary>
	/// Each colour in the enum, in declaration order, gets a sprite named after it and a tethered
	/// holder. The holder has a Balloon child and a String child. The Balloon child has a sprite, a
	/// body without gravity, spring and hinge joints, and a collider child. The first test's sprite
	/// check shows that balloons[0] is red.
	/// </summary>
	static WorryBalloons Game()
	{
		WorryBalloons w = Scene.Add<WorryBalloons>("WorryBalloons");
		w.balloons = new List<BalloonTethered>();
		w.balloonSprites = new List<Sprite>();
		foreach (BalloonTethered.BalloonColour colour in System.Enum.GetValues(typeof(BalloonTethered.BalloonColour)))
		{
			w.balloonSprites.Add(Scene.Sprite("worry_balloons_" + colour));
			BalloonTethered b = Scene.Add<BalloonTethered>("Tethered " + colour);
			b.colour = colour;
			GameObject balloon = Scene.Go("Balloon", b.gameObject);
			balloon.AddComponent<UI2DSprite>();
			balloon.AddComponent<Rigidbody2D>().gravityScale = 0;
			balloon.AddComponent<SpringJoint2D>().enabled = false;
			balloon.AddComponent<HingeJoint2D>();
			Scene.Go("collider", balloon);
			Scene.Go("String", b.gameObject);
			b.anchor = balloon.transform;
			w.balloons.Add(b);
		}
		w.camContainer = Scene.Go("Cameras");
		w.popParticlePrefab = Host.Prefab("Pop");
		w.buttonPopBalloons = Scene.Go("PopButton");
		w.buttonMoreBalloons = Scene.Go("MoreButton");
		w.buttonTalkTime = Scene.Go("TalkTime");
		w.balloonPopSound = new AudioClip();
		Catapult c = w.catapult = Scene.Add<Catapult>("Catapult");
		c.thumb = Scene.Go("Thumb", c.gameObject);
		// The thumb rests at (0, 490) and the target sits at (0, 600). The catapult test relies on
		// both: the thumb returns to 490 after a throw, and each throw is aimed at the target.
		c.thumb.transform.localPosition = new Vector3(0, 490);
		c.playTween = c.gameObject.AddComponent<UIPlayTween>();
		c.targetTransform = Scene.Go("Target").transform;
		c.targetTransform.position = new Vector3(0, 600);
		c.marblePrefab = Host.Prefab("Marble");
		c.marblePrefab.AddComponent<Marble>().spr = c.marblePrefab.AddComponent<UI2DSprite>();
		c.marblePrefab.AddComponent<Rigidbody2D>().isKinematic = true;
		Scene.Add<MarbleCollider>("Collider", c.marblePrefab);
		w.mouseFollowSpringObject = Scene.Go("MouseFollower");
		w.mouseFollowSpringObject.AddComponent<Rigidbody2D>().isKinematic = true;
		return w;
	}

	[Fact]
	public void Released_balloons_float_up_settle_in_the_sky_and_follow_a_tap()
	{
		using (Scene s = new Scene())
		{
			// Layer 9 is registered under this name so the test can check that the collider of a
			// balloon set in the sky moves to it.
			Host.AddLayer("BalloonsGame", 9);
			WorryBalloons w = Game();
			s.Frames(1);
			BalloonTethered red = w.balloons[0];
			Assert.Equal("worry_balloons_red", red.balloon.GetComponent<UI2DSprite>().sprite2D.name);
			red.HandleBalloonPress();
			s.Frames(3);
			// The holder starts with two children, Balloon and String. Three frames after the
			// press only one is left, and the hinge that held the balloon is gone.
			Assert.Equal(1, red.transform.childCount);
			Assert.Null(red.balloon.GetComponent<HingeJoint2D>());
			Assert.True(red.balloonBody.velocity.y > 0 && red.balloon.transform.localPosition.y > 0);
			Assert.True(s.encouragement.gameObject.activeSelf);
			s.Run(3.1f);
			Assert.Equal(2200, w.camContainer.transform.localPosition.y, 1);

			// Moving the balloon high puts it in the sky on the next frame, with zero gravity and
			// its collider on layer 9. Its upward speed then drops, and 0.6 s later it counts as
			// slowed down with a gravity of 0.03.
			red.balloon.transform.localPosition = new Vector3(0, 3201);
			s.Frames(1);
			Assert.True(red.isSetInSky);
			Assert.Equal(0, red.balloonBody.gravityScale);
			Assert.Equal(9, red.balloon.transform.FindChild("collider").gameObject.layer);
			float rising = red.balloonBody.velocity.y;
			s.Frames(3);
			Assert.True(red.balloonBody.velocity.y < rising);
			s.Run(0.6f);
			Assert.True(red.slowedDown);
			Assert.Equal(0.03f, red.balloonBody.gravityScale);

			// Pressing a balloon that is in the sky turns on its spring and connects it to the
			// mouse follower's body. Mouse-up turns the spring off again.
			red.HandleBalloonPress();
			Assert.True(red.balloonSpringJoint.enabled);
			Assert.Same(w.mouseFollowSpringObject.GetComponent<Rigidbody2D>(), red.balloonSpringJoint.connectedBody);
			w.HandleBalloonMouseUp(red);
			Assert.False(red.balloonSpringJoint.enabled);

			// The More button stays shown while any balloon is still tethered and hides after the
			// fifth release. Once it is pressed, the camera is back at 0 within 2.1 s.
			for (int i = 1; i < 4; i++) w.balloons[i].HandleBalloonPress();
			Assert.True(w.buttonMoreBalloons.activeSelf);
			w.balloons[4].HandleBalloonPress();
			Assert.False(w.buttonMoreBalloons.activeSelf);
			s.Run(3.1f);
			w.HandleMoreBalloonsButton();
			s.Run(2.1f);
			Assert.Equal(0, w.camContainer.transform.localPosition.y, 1);
		}
	}

	[Fact]
	public void Catapult_throws_marbles_at_the_target_and_five_pops_go_home()
	{
		using (Scene s = new Scene())
		{
			WorryBalloons w = Game();
			Catapult c = w.catapult;
			s.Frames(1);
			// The catapult starts inactive. Pressing the TalkTimeUI button, labelled Pop Balloons,
			// shows it. The pop button toggles it, so after two presses it is shown again.
			Assert.False(c.gameObject.activeSelf);
			w.HandleTalkTimeButton();
			Assert.Equal("Pop Balloons", Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
			Scene.PressTalkTimeButton();
			Assert.False(w.buttonTalkTime.activeSelf);
			Assert.True(c.gameObject.activeSelf);
			w.HandlePopBalloonButton();
			Assert.False(c.gameObject.activeSelf);
			w.HandlePopBalloonButton();

			c.HandleThumbDown();
			Assert.Same(c.thumb.transform, c.newMarble.transform.parent);
			Assert.Equal(new Vector3(0, 30), c.newMarble.transform.localPosition);
			// Released at (-100, 300), the marble is aimed from the thumb at the target (0, 600).
			// That gives the direction (100, 300) and the asserted y/x slope of 3.
			c.thumb.transform.localPosition = new Vector3(-100, 300);
			c.HandleThumbRelease();
			Rigidbody2D body = c.newMarble.GetComponent<Rigidbody2D>();
			Assert.Same(c.transform, c.newMarble.transform.parent);
			Assert.False(body.isKinematic);
			Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
			Assert.Equal(300f / 100f, body.velocity.y / body.velocity.x, 2);
			s.Run(0.6f);
			Assert.Equal(new Vector3(0, 490), c.thumb.transform.localPosition);

			c.HandleThumbDown();
			// A thumb released above the target, at (0, 700), leaves the marble with zero
			// velocity.
			c.thumb.transform.localPosition = new Vector3(0, 700);
			c.HandleThumbRelease();
			Assert.Equal(Vector2.zero, c.newMarble.GetComponent<Rigidbody2D>().velocity);

			for (int i = 0; i < 5; i++)
			{
				GameObject hit = w.balloons[i].transform.FindInAllChildren("collider").gameObject;
				// Each collision is sent straight to the marble's collider child. The first hit
				// spawns a Pop clone at the marble, and the balloon's Balloon child is gone a
				// frame later.
				c.newMarble.GetComponentInChildren<MarbleCollider>().SendMessage("OnCollisionEnter2D", new Collision2D(hit));
				if (i == 0) Assert.Equal(c.newMarble.transform.position, GameObject.Find("Pop(Clone)").transform.position);
				s.Frames(1);
				Assert.Null(w.balloons[i].transform.FindChild("Balloon"));
			}
			Assert.Same(w.balloonPopSound, SoundManager.playing[SoundManager.playing.Count - 1].clip);
			Assert.True(s.encouragement.gameObject.activeSelf);
			s.Run(0.9f);
			Assert.Empty(s.levels);
			Assert.True(s.RunUntilLevel("HomeScreen"));
		}
	}

	[Fact]
	public void Mouse_follower_follows_the_mouse_in_world_space_while_it_is_down()
	{
		using (Scene s = new Scene())
		{
			FollowMouseIfDown follow = Scene.Add<FollowMouseIfDown>("Follower");
			follow.camera = Scene.Add<Camera>("Camera");
			follow.camera.transform.position = new Vector3(0, 0, -10);
			// The mouse is ignored until it is down. Then the follower lands at x = 5·(4/3)/2 ≈
			// 3.33 and y = 2.5, keeping the camera's z of -10.
			Host.mousePosition = new Vector3(768, 576);
			s.Frames(1);
			Assert.Equal(Vector3.zero, follow.transform.position);
			Host.mouseDown = true;
			s.Frames(1);
			Assert.Equal(new Vector3(5 * 4f / 3 / 2, 2.5f, -10), follow.transform.position);
		}
	}
}
