/*
 * Covers the home screen's purchase flags, locks and level buttons, and the per-user profile store
 * behind them. It also covers the purchase panel and the string resource store. Home builds three
 * locked areas, the purchase windows and the store listener. Reassigning User.UserId reloads the
 * profile from disk, so checks made after it read saved values. The profile test also switches
 * culture to prove values are stored in invariant form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class HomeTests
{
	static HomeScreen Home()
	{
		foreach (string area in new[] { "02 make my friends", "03 twohomesbutton", "04 wishtreesbutton" })
			Scene.Add<UI2DSprite>("lockIcon", Scene.Go(area));
		HomeScreen home = Scene.Add<HomeScreen>("HomeScreen");
		home.purchaseWindow1 = Scene.Go("Purchase1");
		home.purchaseWindow2 = Scene.Go("Purchase2");
		home.purchaseWindow3 = Scene.Go("Purchase3");
		foreach (GameObject w in new[] { home.purchaseWindow1, home.purchaseWindow2, home.purchaseWindow3 }) w.SetActive(false);
		home.purchaseText = Scene.Add<UILabel>("PurchaseText");
		Scene.Add<GoogleIABListener>("GoogleIABListener");
		return home;
	}

	/// <summary>
	/// An area counts as locked while its lockIcon sprite is enabled.
	/// </summary>
	static bool Locked(string area) { return GameObject.Find(area).transform.FindChild("lockIcon").GetComponent<UI2DSprite>().enabled; }

	[Fact]
	public void Home_screen_records_purchases_hides_their_locks_and_marks_itself_shown()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			// One flag is set in the profile and the other on the static HomeScreen field. After
			// start both are in the profile, so the static flags are copied in and saved. Each
			// bought area loses its lock.
			User.IAP2 = true;
			HomeScreen.IAP1 = true;
			HomeScreen home = Home();
			s.Frames(1);
			User.UserId = "Anna";
			Assert.True(User.IAP1 && User.IAP2 && !User.IAP3);
			Assert.True(User.ShownIntroTutorial && User.ShownHome);
			Assert.False(Locked("02 make my friends") || Locked("03 twohomesbutton"));
			Assert.True(Locked("04 wishtreesbutton"));
			Assert.True(home.purchaseText.gameObject.activeSelf);

			// The purchase text stays visible until all three purchases are owned.
			HomeScreen.IAP3 = true;
			HomeScreen again = Home();
			s.Frames(1);
			Assert.False(again.purchaseText.gameObject.activeSelf);
		}
	}

	[Theory]
	[InlineData("AvatarClicked", "EditAvatar")]
	[InlineData("MoodClicked", "EditEmotion")]
	[InlineData("StoryClicked", "StoryBook")]
	[InlineData("FamilyCircleClicked", "FamilyCircle")]
	[InlineData("restorePurchases", "ChooseUser")]
	public void Home_buttons_load_their_levels(string button, string level)
	{
		using (Scene s = new Scene())
		{
			HomeScreen home = Home();
			s.Frames(1);
			// The button name is invoked on the home screen, and each one loads its own level.
			Host.Call(home, button);
			Assert.True(s.RunUntilLevel(level));
		}
	}

	[Fact]
	public void Unpaid_store_unlocks_nothing_and_a_paid_answer_opens_the_area()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			HomeScreen home = Home();
			s.Frames(1);
			home.FriendsBuilderClicked();
			Assert.True(home.purchaseWindow1.activeSelf);
			// Cancel closes window 1. buyIAP2 without a paid answer closes window 2, but the area
			// stays locked: the next click opens the window again and no level loads.
			home.cancelIAP1();
			Assert.False(home.purchaseWindow1.activeSelf);
			home.TwoHomesClicked();
			home.buyIAP2();
			Assert.False(home.purchaseWindow2.activeSelf);
			home.TwoHomesClicked();
			Assert.True(home.purchaseWindow2.activeSelf);
			s.Run(1);
			Assert.Empty(s.levels);

			try
			{
				// The paid answer is set on the shared store singleton and always reset in
				// finally, so other tests stay unpaid. After a paid buyIAP3, the wish trees area
				// loads directly, and the static IAP1 and IAP2 flags are untouched.
				GoogleIAB.Instance().answerPaidForTest(true);
				home.buyIAP3();
			}
			finally { GoogleIAB.Instance().answerPaidForTest(false); }
			home.WishTreesClicked();
			Assert.False(home.purchaseWindow3.activeSelf);
			Assert.True(s.RunUntilLevel("WishTrees"));
			Assert.False(HomeScreen.IAP1 || HomeScreen.IAP2);
		}
	}

	[Fact]
	public void Purchase_panel_shows_price_only_for_a_listed_product()
	{
		using (Scene s = new Scene())
		{
			// Only make_my_friends is listed in the static items table. Its panel shows the unlock
			// button, price and currency, while the unlisted panel stays hidden and empty.
			GoogleIABListener.items["make_my_friends"] = new GoogleIABItem { price = "0.99", currency = "GBP" };
			IAPPanel listed = null, unlisted = null;
			foreach (string id in new[] { "make_my_friends", "my_wish_trees" })
			{
				IAPPanel panel = Scene.Add<IAPPanel>(id);
				panel.productId = id;
				panel.unlockButton = Scene.Go("Unlock", panel.gameObject);
				panel.unlockButton.SetActive(false);
				panel.priceLabel = Scene.Add<UILabel>("Price", panel);
				panel.currencyLabel = Scene.Add<UILabel>("Currency", panel);
				if (listed == null) listed = panel; else unlisted = panel;
			}
			s.Frames(1);
			Assert.True(listed.unlockButton.activeSelf);
			Assert.Equal("0.99", listed.priceLabel.text);
			Assert.Equal("GBP", listed.currencyLabel.text);
			Assert.False(unlisted.unlockButton.activeSelf);
			Assert.Equal("", unlisted.priceLabel.text);
		}
	}

	[Fact]
	public void Age_trees_moves_tree_0_a_day_back_and_saves()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.NumberOfWishTrees = 2;
			User.SetWishTreeGrowDate(0, new DateTime(2026, 12, 14, 0, 0, 1));
			User.SetWishTreeGrowDate(1, new DateTime(2026, 12, 14, 0, 0, 1));
			HomeScreen home = Home();
			// AgeTrees moves only tree 0 back by one day, and the change is saved.
			home.AgeTrees();
			User.UserId = "Anna";
			Assert.Equal(new DateTime(2026, 12, 13, 0, 0, 1), User.GetWishTreeGrowDate(0));
			Assert.Equal(new DateTime(2026, 12, 14, 0, 0, 1), User.GetWishTreeGrowDate(1));
		}
	}

	[Fact]
	public void Profile_store_keeps_every_kind_of_value_in_invariant_form()
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// German culture writes decimals with a comma. The quoted "1.5" in the file and the values
		// that survive a reload show the store writes and reads invariant text. The culture is
		// restored in finally.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (Scene s = new Scene())
			{
				s.Profile("Anna");
				User.SetFamilyCirclePetPos(new Vector3(1.5f, -2.25f), 3);
				User.SetFamilyCirclePetName(3, "dog");
				User.NumberOfBalloons = 7;
				User.IAP2 = true;
				User.SetWishTreeGrowDate(0, new DateTime(2026, 1, 2, 3, 4, 5));
				User.Save();
				Assert.Contains("\"1.5\"", File.ReadAllText(Path.Combine(s.data, "Anna", "UserData.xml")));
				User.UserId = "default";
				User.UserId = "Anna";
				Assert.Equal(new Vector3(1.5f, -2.25f), User.GetFamilyCirclePetPos(3));
				Assert.Equal("dog", User.GetFamilyCirclePetName(3));
				Assert.Equal(7, User.NumberOfBalloons);
				Assert.True(User.IAP2);
				Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), User.GetWishTreeGrowDate(0));
				// PhotosCount goes up by one on each read: 0, 1, 2.
				Assert.Equal(new[] { 0, 1, 2 }, new[] { User.PhotosCount, User.PhotosCount, User.PhotosCount });

				// ResetData clears the saved profile, so a reload finds defaults.
				User.ResetData();
				User.UserId = "Anna";
				Assert.Equal(0, User.NumberOfBalloons);
				Assert.False(User.IAP2);
			}
		}
		finally { Thread.CurrentThread.CurrentCulture = culture; }
	}

	[Fact]
	public void Profile_rename_moves_the_folder_unless_empty_or_only_case()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			// An empty name and a change of case only are both ignored. A real rename moves the
			// profile folder and its UserData.xml.
			User.UpdateUserID("");
			User.UpdateUserID("ANNA");
			Assert.Equal("Anna", User.UserId);
			User.UpdateUserID("Hannah");
			Assert.Equal("Hannah", User.UserId);
			Assert.False(Directory.Exists(Path.Combine(s.data, "Anna")));
			Assert.True(File.Exists(Path.Combine(s.data, "Hannah", "UserData.xml")));
		}
	}

	[Fact]
	public void Corrupt_file_loads_empty_and_a_prefs_store_saves_to_its_key()
	{
		using (Scene s = new Scene())
		{
			Directory.CreateDirectory(Path.Combine(s.data, "Anna"));
			// Unparsable XML loads as an empty profile.
			File.WriteAllText(Path.Combine(s.data, "Anna", "UserData.xml"), "<DataStore><broken");
			User.UserId = "Anna";
			Assert.Equal(0, User.NumberOfBalloons);

			// A store loaded from player prefs saves back under its key and writes no file.
			SAMDataStore prefs = SAMDataStore.LoadFromPlayerPrefs("settings");
			prefs.SAMDataCollection("Main").SetValue("volume", 0.25f);
			prefs.Save();
			Assert.Equal(0.25f, SAMDataStore.LoadFromPlayerPrefs("settings").SAMDataCollection("Main").GetValueAsFloat("volume", 1));
			Assert.False(File.Exists(Path.Combine(s.data, "settings")));
		}
	}

	[Fact]
	public void String_store_reads_the_strings_resource()
	{
		using (Scene s = new Scene())
		{
			// <nl> becomes a newline, and lines starting with // are ignored. Unknown keys give an
			// empty string. GetStrings returns b and b01 but not b03, so numbering after a gap is
			// not read.
			Host.RegisterResource("Strings", new TextAsset { text = "a: one<nl>two\n// c: hidden\nb: first\nb01: second\nb03: fourth\n" });
			Scene.Add<StringStore>("StringStore");
			StringStore store = StringStore.Instance;
			Assert.Equal("one" + Environment.NewLine + "two", store.GetString("a"));
			Assert.Equal("", store.GetString("c"));
			Assert.Equal("", store.GetString("missing"));
			Assert.Equal(new[] { "first", "second" }, store.GetStrings("b"));
		}
	}
}
