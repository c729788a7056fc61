// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement, UnityEngine.EventSystems).
// Not the engine: no rendering, physics, sound or input device. It holds only the members the scripts call and runs
// their messages and coroutines as Unity does; Engine.RunFrame, outside Unity's API, is how the host plays one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	public enum KeyCode { None, Escape }

	public class ExecuteInEditModeAttribute : Attribute { }

	public class Object {
		public string name { get; set; }

		public static T FindObjectOfType<T> () where T : Object =>
			Engine.Live<T> (Engine.objects).FirstOrDefault ();

		public static void DontDestroyOnLoad (GameObject target) => target.kept = true;
	}

	public class GameObject : Object {
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true, kept;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			if (active == value) return;
			active = value;
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ()) b.Send (value ? "OnEnable" : "OnDisable");
		}

		public Component AddComponent (Type type) {
			var c = (Component) Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			// Awake is never sent here, unlike Unity, which calls Awake then OnEnable as an active
			// component is added.
			if (c is MonoBehaviour b && !SceneManager.building && activeInHierarchy) b.Send ("OnEnable");
			return c;
		}

		public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
	}

	/// <summary>
	/// A component's name is its own, null unless set, unlike Unity, where it is its GameObject's
	/// name.
	/// </summary>
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class Transform : Component, IEnumerable {
		readonly List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public Vector3 eulerAngles;

		/// <summary>
		/// The old parent keeps this child and a null parent throws, unlike Unity, which detaches
		/// it and takes null.
		/// </summary>
		public void SetParent (Transform p) {
			parent = p;
			p.children.Add (this);
		}

		public IEnumerator GetEnumerator () => children.GetEnumerator ();

		public void Rotate (Vector3 axis, float angle) => eulerAngles += axis * angle;
	}

	public class MonoBehaviour : Component {
		internal bool started;
		readonly Dictionary<IEnumerator, float> coroutines = new Dictionary<IEnumerator, float> ();

		public static void print (object message) => Console.WriteLine (message);

		public void StartCoroutine (IEnumerator routine) {
			// A yield other than WaitForSeconds counts as zero, so a coroutine started in Update
			// goes on in that frame, unlike Unity's yield null, which resumes next frame.
			if (routine.MoveNext ()) coroutines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
		}

		internal void Resume () {
			// An inactive object's coroutines only pause and go on once it is active again, unlike
			// Unity, which stops them.
			foreach (var r in coroutines.Keys.ToList ())
				if ((coroutines[r] -= Time.deltaTime) <= 0) {
					coroutines.Remove (r);
					StartCoroutine (r);
				}
		}

		internal void Send (string message) =>
			GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();

		// the components of type T on the active objects among `of`
		internal static List<T> Live<T> (IEnumerable<GameObject> of) =>
			of.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<T> ().ToList ();

		static void StartNew () {
			foreach (var b in Live<MonoBehaviour> (objects).Where (b => !b.started)) {
				b.started = true;
				b.Send ("Start");
			}
		}

		// One frame of `seconds`, with `released` the key let go in it; a scene asked for is loaded at its end.
		public static void RunFrame (float seconds, KeyCode released = KeyCode.None) {
			Time.deltaTime = seconds * Time.timeScale;
			Input.released = released;
			StartNew ();
			foreach (var b in Live<MonoBehaviour> (objects)) b.Send ("Update");
			foreach (var b in Live<MonoBehaviour> (objects)) b.Resume ();
			Input.released = KeyCode.None;
			SceneManager.LoadPending ();
			StartNew ();
		}
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Input {
		internal static KeyCode released;
		public static bool GetKeyUp (KeyCode key) => key == released;
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values => values ??= File.Exists (file)
			? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1]))
			: new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue) => Values.TryGetValue (key, out int v) ? v : defaultValue;
		public static void SetInt (string key, int value) => Values[key] = value;
		public static void Save () => File.WriteAllLines (file, Values.Select (p => p.Key + "=" + p.Value));
	}

	public record struct Vector3 (float x, float y, float z) {
		public static Vector3 back => new Vector3 (0, 0, -1);
		public static Vector3 operator * (Vector3 v, float f) => new Vector3 (v.x * f, v.y * f, v.z * f);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public record struct Color (float r, float g, float b) {
		public static Color green => new Color (0, 1, 0);
		/// <summary>
		/// Pure (1, 1, 0) with no alpha, unlike Unity's Color.yellow, which is (1, 0.92, 0.016, 1).
		/// </summary>
		public static Color yellow => new Color (1, 1, 0);
		public static Color red => new Color (1, 0, 0);
	}

	public class Sprite : Object { }
	public class ParticleSystem : Component { }
	public class Rigidbody : Component { }

	public class AudioSource : Component {
		public bool isPlaying { get; private set; }
		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color;
	}

	public class Image : Component {
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Component { }
	public class StandaloneInputModule : Component { }
}

namespace UnityEngine.SceneManagement {
	public record struct Scene (string name);

	public static class SceneManager {
		// What a scene holds is made by the host: it builds the named scene's objects.
		public static Action<string> builder;
		internal static bool building;
		static string active, pending;

		public static Scene GetActiveScene () => new Scene (active);
		public static void LoadScene (string name) => pending = name;
		public static void LoadSceneAsync (string name) => pending = name;

		internal static void LoadPending () {
			if (pending == null) return;
			var unloaded = Engine.objects.Where (o => !o.kept).ToList ();
			foreach (var b in Engine.Live<MonoBehaviour> (unloaded)) b.Send ("OnDisable");
			Engine.objects.RemoveAll (unloaded.Contains);
			active = pending;
			pending = null;
			int before = Engine.objects.Count;
			building = true;
			builder?.Invoke (active);
			building = false;
			foreach (var b in Engine.Live<MonoBehaviour> (Engine.objects.Skip (before))) b.Send ("OnEnable");
		}
	}
}
