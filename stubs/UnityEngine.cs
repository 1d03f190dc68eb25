// Stand-in for the Unity engine, which can't be had here: only what the scripts, the iTween
// replacement and the example host call. There is one scene of GameObjects; a Transform's parent
// decides only whether a child is active in hierarchy and is destroyed with it, and positions are
// always world positions. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		public static void Destroy (Object obj) {
			if (obj is GameObject go) Scene.objects.RemoveAll (o => o.IsUnder (go));
			else if (obj is Component c) c.gameObject.components.Remove (c);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var clone = new GameObject (original.name + "(Clone)");
			clone.transform.position = position;
			return clone;
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Scene.objects.Add (this);
		}

		internal bool IsUnder (GameObject root) => this == root || (transform.parent != null && transform.parent.gameObject.IsUnder (root));

		/// <summary>
		/// Calls OnEnable or OnDisable on the behaviours whose active-in-hierarchy state changes.
		/// </summary>
		public void SetActive (bool value) {
			var tree = Scene.objects.Where (o => o.IsUnder (this)).ToList ();
			var was = tree.Select (o => o.activeInHierarchy).ToList ();
			activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
				if (tree[i].activeInHierarchy != was[i])
					foreach (var b in tree[i].components.OfType<MonoBehaviour> ().ToList ()) b.Call (value ? "OnEnable" : "OnDisable");
		}

		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add (c);
			if (c is MonoBehaviour b && activeInHierarchy) b.Call ("OnEnable");
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public AudioSource audio => gameObject.GetComponent<AudioSource> ();
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent;
	}

	public class MonoBehaviour : Component {
		bool started;

		public static void print (object message) => Console.WriteLine (message);

		internal void Call (string method) => GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);

		internal void Step () {
			if (!started) {
				started = true;
				Call ("Start");
			}
			Call ("Update");
		}
	}

	/// <summary>
	/// Host's side: the scene and its frame step.
	/// </summary>
	public static class Scene {
		public static readonly List<GameObject> objects = new List<GameObject> ();

		/// <summary>
		/// One frame: each behaviour on an object active in hierarchy runs Start once, then Update.
		/// Keys held now count as held before the next frame.
		/// A level loaded during the frame empties the scene at its end.
		/// </summary>
		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			foreach (var b in objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ())
				if (objects.Contains (b.gameObject) && b.gameObject.components.Contains (b) && b.gameObject.activeInHierarchy) b.Step ();
			Input.lastKeys = new HashSet<KeyCode> (Input.keys);
			if (Application.loading) objects.Clear ();
			Application.loading = false;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static bool operator == (Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object other) => other is Vector3 v && this == v;
		public override int GetHashCode () => HashCode.Combine (x, y, z);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion ();
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) => Console.WriteLine ("sound: " + clip.name);
	}

	public class BoxCollider : Component { }

	/// <summary>
	/// Kept in PlayerPrefs.txt in the working directory as key=value lines, read on first use and
	/// written on each Set. A missing key reads 0.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, float> values;

		static Dictionary<string, float> Values => values ??= File.Exists (file)
			? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => float.Parse (p[1], CultureInfo.InvariantCulture))
			: new Dictionary<string, float> ();

		public static float GetFloat (string key) => Values.GetValueOrDefault (key);
		public static int GetInt (string key) => (int)GetFloat (key);
		public static void SetInt (string key, int value) => SetFloat (key, value);

		public static void SetFloat (string key, float value) {
			Values[key] = value;
			File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value.ToString (CultureInfo.InvariantCulture)));
		}

		public static void DeleteAll () {
			values = new Dictionary<string, float> ();
			File.Delete (file);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		/// <summary>Host's side: this frame's touches and held keys.</summary>
		public static Touch[] touches = new Touch[0];
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode> ();

		public static int touchCount => touches.Length;
		public static Touch GetTouch (int index) => touches[index];
		public static bool GetKeyDown (KeyCode key) => keys.Contains (key) && !lastKeys.Contains (key);
	}

	public static class Screen {
		public static int width = 480, height = 800;
	}

	/// <summary>
	/// Orthographic, looking along z from its object's position.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main => Scene.objects.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);

		float Unit => Screen.height / (2 * orthographicSize);

		public Ray ScreenPointToRay (Vector3 point) => new Ray {
			origin = new Vector3 (transform.position.x + (point.x - Screen.width / 2f) / Unit, transform.position.y + (point.y - Screen.height / 2f) / Unit, transform.position.z)
		};

		/// <summary>Host's side.</summary>
		public Vector3 WorldToScreenPoint (Vector3 point) =>
			new Vector3 (Screen.width / 2f + (point.x - transform.position.x) * Unit, Screen.height / 2f + (point.y - transform.position.y) * Unit, point.z - transform.position.z);
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		/// <summary>
		/// Hits the nearest BoxCollider, on an object active in hierarchy, whose box (position plus or
		/// minus half its scale, in x and y) holds the ray's origin.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			var t = Scene.objects.Where (o => o.activeInHierarchy && o.GetComponent<BoxCollider> () != null).Select (o => o.transform)
				.Where (b => Math.Abs (ray.origin.x - b.position.x) <= b.localScale.x / 2 && Math.Abs (ray.origin.y - b.position.y) <= b.localScale.y / 2)
				.OrderBy (b => b.position.z).FirstOrDefault ();
			hit = new RaycastHit { transform = t };
			return t != null;
		}
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>Host's side: set by Quit.</summary>
		public static bool quit;
		internal static bool loading;

		public static void LoadLevel (string name) {
			loadedLevelName = name;
			loading = true;
			Console.WriteLine ("level loaded: " + name);
		}

		public static void OpenURL (string url) => Console.WriteLine ("open URL: " + url);

		public static void Quit () {
			quit = true;
			Console.WriteLine ("quit");
		}
	}

	public static class Social {
		public static SocialPlatforms.ISocialPlatform Active;
		public static SocialPlatforms.ILocalUser localUser => Active.localUser;
		public static void ReportScore (long score, string board, Action<bool> callback) => Active.ReportScore (score, board, callback);
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public static class Time {
		public static float deltaTime;
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}
}
