using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Example host: builds the menu scene (or, with "segment", a track segment) as the Unity scene
/// holds it, then reads one command a line, plays its frames and prints the screen.
/// </summary>
public static class Program {
	const float frame = 1 / 60f;

	public static void Main (string[] args) {
		if (args.Length > 0 && args[0] == "segment") LoadSegment ();
		else LoadMenu ();
		PrintScreen ();
		string line;
		while (!Application.quit && Scene.objects.Count > 0 && (line = Console.ReadLine ()) != null) {
			var words = line.Split (' ', 2);
			var arg = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
			case "tap": Tap (arg); break;
			case "swipe" when arg == "right" || arg == "left": Swipe (arg == "right" ? 1 : -1); break;
			case "escape": Escape (); break;
			case "wait" when float.TryParse (arg, out var seconds): Wait (seconds); break;
			case "enable": SetActive (arg, true); break;
			case "disable": SetActive (arg, false); break;
			default: Console.WriteLine ("unknown command: " + line); continue;
			}
			PrintScreen ();
		}
	}

	static GameObject Make (string name, float x, float y, GameObject parent = null, float scale = 1) {
		var o = new GameObject (name);
		o.transform.position = new Vector3 (x, y, 0);
		o.transform.localScale = new Vector3 (scale, scale, 1);
		o.transform.parent = parent?.transform;
		return o;
	}

	static GameObject Button (string name, float x, float y, GameObject parent = null) {
		var o = Make (name, x, y, parent);
		o.AddComponent<BoxCollider> ();
		return o;
	}

	static GameObject Camera (float x, float y) {
		Scene.objects.Clear ();
		var o = Make ("Main Camera", x, y);
		o.transform.position = new Vector3 (x, y, -10);
		o.AddComponent<Camera> ();
		return o;
	}

	/// <summary>
	/// The main menu: the main screen around y -0.7, upgrades around 11 and plane choice around -11,
	/// with the bottom row left empty for swipes. Plays the first frame, so Start has run.
	/// </summary>
	public static MenuScript LoadMenu () {
		var camera = Camera (0, -0.7f);
		camera.AddComponent<AudioSource> ();
		var menu = camera.AddComponent<MenuScript> ();
		menu.posLeft = new Vector3 (-2, 1, 0);
		menu.posMiddle = new Vector3 (0, 1, 0);
		menu.posRight = new Vector3 (2, 1, 0);
		menu.level1 = Make ("City", 0, 1, scale: 2);
		menu.level2 = Make ("Village", 2, 1);
		menu.level3 = Make ("Forest", -2, 1);
		foreach (var f in typeof (MenuScript).GetFields ().Where (f => f.FieldType == typeof (Sprite)))
			f.SetValue (menu, new Sprite { name = f.Name });
		menu.buttonHit = new AudioClip { name = "buttonHit" };
		menu.backGround = Make ("backGround", 0, -0.7f).AddComponent<SpriteRenderer> ();
		menu.levelName = Make ("levelName", 0, 3).AddComponent<SpriteRenderer> ();
		menu.topScore = Make ("topScore", -2, 4).AddComponent<TextMesh> ();
		menu.starCount = Make ("starCount", 2, 4).AddComponent<TextMesh> ();
		menu.lvlCost = Make ("lvlCost", 0, -0.5f).AddComponent<SpriteRenderer> ();
		menu.playButton = Button ("playButton", 0, -1.7f);
		menu.unlockButton = Button ("unlockButton", 0, -1.7f);
		menu.unlockButton.SetActive (false);
		menu.moreStars = Make ("moreStars", 0, -1.7f);
		menu.moreStars.SetActive (false);
		Button ("leaderBoard", -2.2f, -3.3f);
		Button ("RateApp", -0.75f, -3.3f);
		Button ("upgrades", 0.75f, -3.3f);
		Button ("PlaneSelection", 2.2f, -3.3f);

		menu.upgradeMenu = Make ("upgradeMenu", 0, 11);
		menu.scoreUpgrade = Make ("scoreUpgrade", -2.6f, 13, menu.upgradeMenu);
		menu.buyScore = Button ("buyScore", 2, 13, menu.upgradeMenu);
		menu.fuelUpgrade = Make ("fuelUpgrade", -2.6f, 11, menu.upgradeMenu);
		menu.buyFuel = Button ("buyFuel", 2, 11, menu.upgradeMenu);
		Button ("return", 0, 8.5f, menu.upgradeMenu);

		menu.planeMenu = Make ("planeMenu", 0, -11);
		menu.planeNewBtn = Button ("PlaneNew", -1.5f, -10, menu.planeMenu).AddComponent<SpriteRenderer> ();
		menu.planeOldBtn = Button ("PlaneOld", 1.5f, -10, menu.planeMenu).AddComponent<SpriteRenderer> ();
		Button ("return", 0, -13.5f, menu.planeMenu);
		// MenuScript runs after the tweens in a frame, so a swipe's later frames find the carousel moving.
		Scene.objects.Remove (camera);
		Scene.objects.Add (camera);
		Frame ();
		return menu;
	}

	/// <summary>
	/// An inactive track segment with three obstacle prefabs, kept inactive as assets are.
	/// </summary>
	public static PrefabGeneration LoadSegment () {
		Camera (0, 5).GetComponent<Camera> ().orthographicSize = 7;
		var segment = Make ("segment", 0, 0);
		segment.SetActive (false);
		var generation = segment.AddComponent<PrefabGeneration> ();
		generation.numberofObstacle = 3;
		generation.obstacles = new[] { "rock", "tree", "balloon" }.Select (n => Make (n, 0, 0)).ToArray ();
		foreach (var prefab in generation.obstacles) prefab.SetActive (false);
		return generation;
	}

	static void Frame (params Touch[] touches) {
		Input.touches = touches;
		Scene.Step (frame);
	}

	static Touch Touch (TouchPhase phase, float x, float y) => new Touch { phase = phase, position = new Vector2 (x, y) };

	static bool OnScreen (GameObject o) {
		var p = UnityEngine.Camera.main.WorldToScreenPoint (o.transform.position);
		return o.activeInHierarchy && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	/// <summary>A touch that begins on that object's screen point and ends the next frame.</summary>
	public static void Tap (string name) {
		var target = Scene.objects.FirstOrDefault (o => o.name == name && OnScreen (o));
		if (target == null) {
			Console.WriteLine (name + " is not on the screen");
			return;
		}
		var p = UnityEngine.Camera.main.WorldToScreenPoint (target.transform.position);
		Frame (Touch (TouchPhase.Began, p.x, p.y));
		Frame (Touch (TouchPhase.Ended, p.x, p.y));
	}

	/// <summary>A touch on the empty bottom row, moving 120 pixels right (1) or left (-1), then ending.</summary>
	public static void Swipe (int direction) {
		float x = Screen.width / 2f - direction * 60, y = 20;
		Frame (Touch (TouchPhase.Began, x, y));
		Frame (Touch (TouchPhase.Moved, x + direction * 120, y));
		Frame (Touch (TouchPhase.Ended, x + direction * 120, y));
	}

	public static void Escape () {
		Input.keys.Add (KeyCode.Escape);
		Frame ();
		Input.keys.Remove (KeyCode.Escape);
		Frame ();
	}

	public static void Wait (float seconds) {
		for (int i = 0; i < Math.Round (seconds / frame); i++) Frame ();
	}

	public static void SetActive (string name, bool active) {
		var target = Scene.objects.FirstOrDefault (o => o.name == name);
		if (target == null) Console.WriteLine ("no object " + name);
		else target.SetActive (active);
	}

	/// <summary>A line for each active object in the camera's view.</summary>
	public static void PrintScreen () {
		foreach (var o in Scene.objects.Where (OnScreen).ToList ()) {
			var t = o.transform;
			var look = o.GetComponent<SpriteRenderer> () is SpriteRenderer r ? " sprite " + (r.sprite?.name ?? "none")
				: o.GetComponent<TextMesh> () is TextMesh m ? " text " + m.text : "";
			Console.WriteLine ("  " + o.name + " " + t.position + " scale " + t.localScale + look + (t.parent != null ? " in " + t.parent.name : ""));
		}
		Console.WriteLine ();
	}
}
