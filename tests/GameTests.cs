/*
 * Each test starts from empty PlayerPrefs, builds the example's menu or track segment through
 * Program, drives it with taps, swipes, waits and key presses, then checks the saved values, the
 * scene objects and the captured console output. Program, Scene, Input, PlayerPrefs, Application,
 * Social and GameEventManager all keep static state that every test shares. Keeping the tests in
 * one class makes xUnit run them one after another, so that state is never used by two tests at
 * once.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs the example's own scene from empty PlayerPrefs; one class, so they run one at a time.
/// </summary>
public class GameTests {
	/// <summary>
	/// Console output is sent here, so tests can check printed sounds, URLs, sign-ins and
	/// leaderboards.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameTests () {
		// Deletes PlayerPrefs.txt and clears the cached values, so one test's stars or unlocks
		// never reach the next.
		PlayerPrefs.DeleteAll ();
		// Application.quit is static and stays true once Quit runs; while it is true, Program.Main
		// stops reading commands.
		Application.quit = false;
		Console.SetOut (output);
	}

	/// <summary>Level 1 City, 2 Village, 3 Forest, centred with all that goes with it.</summary>
	static void AssertCentred (MenuScript menu, int level) {
		var levels = new[] { menu.level1, menu.level2, menu.level3 };
		var centred = levels[level - 1];
		Assert.Equal (centred.name, GameEventManager.level);
		// For example, level 1 is City, so the background sprite must be "city" and the name
		// sprite "lvl1Name".
		Assert.Equal (centred.name.ToLower (), menu.backGround.sprite.name);
		Assert.Equal ("lvl" + level + "Name", menu.levelName.sprite.name);
		Assert.Equal (menu.posMiddle, centred.transform.position);
		// Only the centred level has scale (2, 2, 1); the other two must be back at (1, 1, 1).
		foreach (var l in levels)
			Assert.Equal (l == centred ? new Vector3 (2, 2, 1) : new Vector3 (1, 1, 1), l.transform.localScale);
	}

	[Theory]
	[InlineData (0, 0, 1)]
	[InlineData (1, 0, 2)]
	[InlineData (1, 1, 3)]
	public void StartShowsSavedProgress (int level2Unlock, int level3Unlock, int centred) {
		PlayerPrefs.SetFloat ("StarCount", 1500);
		PlayerPrefs.SetFloat ("Highscore", 321);
		PlayerPrefs.SetInt ("scoreUnlock", 1);
		PlayerPrefs.SetInt ("PlaneSelect", 1);
		PlayerPrefs.SetInt ("Level2Unlock", level2Unlock);
		PlayerPrefs.SetInt ("Level3Unlock", level3Unlock);
		var menu = Program.LoadMenu ();
		// Wait (1) plays Math.Round (1 / (1/60f)) = 60 frames, which is enough for the one-second
		// tweens to land.
		Program.Wait (1);
		Assert.Equal ("1500", menu.starCount.text);
		Assert.Equal ("321", menu.topScore.text);
		Assert.Equal (new Vector3 (0, 13, 0), menu.scoreUpgrade.transform.position);
		// With scoreUnlock 1 the buy button is destroyed and the score upgrade sits at x 0.
		Assert.DoesNotContain (menu.buyScore, Scene.objects);
		Assert.Equal (-2.6f, menu.fuelUpgrade.transform.position.x);
		Assert.Contains (menu.buyFuel, Scene.objects);
		Assert.Equal ("select", menu.planeNewBtn.sprite.name);
		Assert.Equal ("selected", menu.planeOldBtn.sprite.name);
		AssertCentred (menu, centred);
	}

	[Fact]
	public void SwipesTurnTheCarousel () {
		var menu = Program.LoadMenu ();
		// A right swipe brings the level on the left into the middle, so from City it goes Forest,
		// Village, City, and left swipes run the other way.
		foreach (var (direction, level) in new[] { (1, 3), (1, 2), (1, 1), (-1, 2), (-1, 3), (-1, 1) }) {
			// Swipe touches at y 20 px. With the camera at y -0.7 and 80 px per unit, that is
			// world y -0.7 + (20 - 400) / 80 = -5.45, below every button, so no button is hit.
			Program.Swipe (direction);
			Program.Wait (1);
			AssertCentred (menu, level);
		}
	}

	[Fact]
	public void SwipeWhileTheCarouselMovesIsIgnored () {
		var menu = Program.LoadMenu ();
		Program.Swipe (1);
		// The second swipe begins three frames after the first, while the tweens still run, so
		// only one step is expected.
		Program.Swipe (1);
		Program.Wait (1);
		AssertCentred (menu, 3);
	}

	[Theory]
	[InlineData (-1, 300, "costVillage", true)]
	[InlineData (-1, 299, "costVillage", false)]
	[InlineData (1, 1000, "costForest", true)]
	[InlineData (1, 999, "costForest", false)]
	public void LockedLevelShowsItsCost (int direction, float stars, string cost, bool offered) {
		PlayerPrefs.SetFloat ("StarCount", stars);
		var menu = Program.LoadMenu ();
		Program.Swipe (direction);
		// Nothing waits after the swipe: these buttons are expected to change on the swipe's own
		// frames.
		Assert.False (menu.playButton.activeSelf);
		Assert.Equal (cost, menu.lvlCost.sprite.name);
		Assert.Equal (offered, menu.unlockButton.activeSelf);
		Assert.Equal (!offered, menu.moreStars.activeSelf);
	}

	[Theory]
	[InlineData (-1, 300, "Level2Unlock")]
	[InlineData (1, 1000, "Level3Unlock")]
	public void UnlockSpendsStars (int direction, float cost, string key) {
		// Giving the cost plus 50 stars means a working unlock must leave exactly 50.
		PlayerPrefs.SetFloat ("StarCount", cost + 50);
		var menu = Program.LoadMenu ();
		Program.Swipe (direction);
		Program.Wait (1);
		Program.Tap ("unlockButton");
		Assert.Equal (50, PlayerPrefs.GetFloat ("StarCount"));
		Assert.Equal (1, PlayerPrefs.GetInt (key));
		Assert.Equal ("50", menu.starCount.text);
		Assert.True (menu.playButton.activeSelf);
		Assert.False (menu.unlockButton.activeSelf);
		Assert.Null (menu.lvlCost.sprite);
		Assert.Contains ("sound: buttonHit", output.ToString ());
		// The ad's load always fails, so the failure handler's message is what shows that an ad
		// was requested.
		Assert.Contains ("HandleInterstitialFailedToLoad event received with message: no ad network", output.ToString ());
	}

	[Theory]
	[InlineData (-1, 1200, "buyScore", 200, "Level2Unlock")]
	[InlineData (1, 1000, "buyFuel", 500, "Level3Unlock")]
	public void UnlockNeedsTheStarsLeftAfterAnUpgrade (int direction, float stars, string upgrade, float left, string key) {
		PlayerPrefs.SetFloat ("StarCount", stars);
		var menu = Program.LoadMenu ();
		Program.Swipe (direction);
		Program.Wait (1);
		Program.Tap ("upgrades");
		Program.Wait (1);
		Program.Tap (upgrade);
		Program.Tap ("return");
		Program.Wait (1);
		Program.Tap ("unlockButton");
		Assert.Equal (left, PlayerPrefs.GetFloat ("StarCount"));
		Assert.Equal (0, PlayerPrefs.GetInt (key));
		Assert.False (menu.playButton.activeSelf);
	}

	[Fact]
	public void PlayLoadsTheGameWithoutOldHandlers () {
		PlayerPrefs.SetInt ("Level2Unlock", 1);
		Program.LoadMenu ();
		Program.Wait (1);
		// A handler left from an earlier run must be dropped by the time the game level loads.
		GameEventManager.GameStart += () => { };
		Program.Tap ("playButton");
		Assert.Null (GameEventManager.GameStart);
		Assert.Equal ("Village", GameEventManager.level);
		Assert.Equal ("GameLoading", Application.loadedLevelName);
		// Scene.Step clears the scene at the end of the frame in which LoadLevel ran.
		Assert.Empty (Scene.objects);
	}

	[Fact]
	public void LeaderboardSignsInOnceThenShowsTheBoard () {
		PlayerPrefs.SetFloat ("Highscore", 1234.9f);
		Program.LoadMenu ();
		Program.Tap ("leaderBoard");
		Assert.Equal (1, PlayerPrefs.GetInt ("isSighned"));
		Assert.Contains ("signed in", output.ToString ());
		// The trailing newline pins the board to exactly 1234, so the stored 1234.9 has to be
		// truncated.
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: 1234" + Environment.NewLine, output.ToString ());

		output.GetStringBuilder ().Clear ();
		// PlayGamesPlatform.Instance is static and outlives the reload, so the user is still
		// signed in and no new sign-in is printed.
		Program.LoadMenu ();
		Assert.True (Social.localUser.authenticated);
		Program.Tap ("leaderBoard");
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: 1234" + Environment.NewLine, output.ToString ());

		// A silent sign-in that failed leaves the player signed out: the tap signs in again.
		output.GetStringBuilder ().Clear ();
		// Activate puts a fresh, signed-out platform in place even though isSighned is still 1.
		GooglePlayGames.PlayGamesPlatform.Activate ();
		Program.Tap ("leaderBoard");
		Assert.Contains ("signed in", output.ToString ());
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: 1234" + Environment.NewLine, output.ToString ());
	}

	[Fact]
	public void RateOpensTheStorePage () {
		Program.LoadMenu ();
		Program.Tap ("RateApp");
		Assert.Contains ("open URL: market://details?id=com.example.games.toyplane", output.ToString ());
	}

	[Fact]
	public void UpgradesAreBoughtWithStars () {
		PlayerPrefs.SetFloat ("StarCount", 1200);
		var menu = Program.LoadMenu ();
		Program.Tap ("upgrades");
		Program.Wait (1);
		Assert.Equal (11, menu.transform.position.y);
		Program.Tap ("buyScore");
		Program.Wait (1);
		Assert.Equal (200, PlayerPrefs.GetFloat ("StarCount"));
		Assert.Equal ("200", menu.starCount.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("scoreUnlock"));
		Assert.DoesNotContain (menu.buyScore, Scene.objects);
		Assert.Equal (0, menu.scoreUpgrade.transform.position.x);

		Program.Tap ("buyFuel");
		Program.Wait (1);
		// Only 200 stars are left and the fuel upgrade costs 500, so nothing changes.
		Assert.Equal (200, PlayerPrefs.GetFloat ("StarCount"));
		Assert.Equal (0, PlayerPrefs.GetInt ("fuelUnlock"));
		Assert.Contains (menu.buyFuel, Scene.objects);
		Assert.Equal (-2.6f, menu.fuelUpgrade.transform.position.x);
	}

	[Fact]
	public void PlaneChoiceIsSaved () {
		var menu = Program.LoadMenu ();
		Program.Tap ("PlaneSelection");
		Program.Wait (1);
		Assert.Equal (-11, menu.transform.position.y);
		Program.Tap ("PlaneOld");
		Assert.Equal (1, PlayerPrefs.GetInt ("PlaneSelect"));
		Assert.Equal ("select", menu.planeNewBtn.sprite.name);
		Assert.Equal ("selected", menu.planeOldBtn.sprite.name);
		Program.Tap ("PlaneNew");
		// Each tap switches the saved choice and swaps the two sprites.
		Assert.Equal (0, PlayerPrefs.GetInt ("PlaneSelect"));
		Assert.Equal ("selected", menu.planeNewBtn.sprite.name);
		Assert.Equal ("select", menu.planeOldBtn.sprite.name);
	}

	[Fact]
	public void ReturnAndEscapeGoBackThenEscapeQuits () {
		var menu = Program.LoadMenu ();
		Program.Tap ("upgrades");
		Program.Wait (1);
		Program.Tap ("return");
		Program.Wait (1);
		Assert.Equal (-0.7f, menu.transform.position.y);
		Assert.False (menu.upgradeMenu.activeSelf);

		// A back key held past the trip down goes back and does not quit.
		Program.Tap ("upgrades");
		Program.Wait (1);
		// The key is held for 60 frames, but GetKeyDown is true only in the first, because Step
		// copies keys into lastKeys, so it counts as a single press.
		Input.keys.Add (KeyCode.Escape);
		Program.Wait (1);
		Input.keys.Remove (KeyCode.Escape);
		Assert.Equal (-0.7f, menu.transform.position.y);
		Assert.False (Application.quit);

		Program.Tap ("PlaneSelection");
		Program.Wait (1);
		Program.Escape ();
		Program.Wait (1);
		Assert.Equal (-0.7f, menu.transform.position.y);
		Assert.False (menu.planeMenu.activeSelf);
		Assert.False (Application.quit);

		// On the main screen with no submenu open, back quits.
		Program.Escape ();
		Assert.True (Application.quit);
	}

	[Fact]
	public void SegmentSpawnsAnObstacleWhileEnabled () {
		var generation = Program.LoadSegment ();
		var segment = generation.transform;
		// Only the first numberofObstacle prefabs may be cloned; clones are named like
		// "rock(Clone)".
		var prefabs = generation.obstacles.Take (generation.numberofObstacle).Select (o => o.name + "(Clone)");
		// Runs twice to show that enabling the segment again spawns a new obstacle.
		for (int i = 0; i < 2; i++) {
			Program.SetActive ("segment", true);
			var obstacle = Assert.Single (Scene.objects, o => o.transform.parent == segment);
			Assert.Contains (obstacle.name, prefabs);
			Assert.InRange (obstacle.transform.position.y - segment.position.y, generation.y1, generation.y2);
			Assert.InRange (obstacle.transform.position.z - segment.position.z, 16, 26);
			Program.SetActive ("segment", false);
			// Disabling the segment is expected to destroy its obstacle.
			Assert.DoesNotContain (obstacle, Scene.objects);
		}
	}
}
