// Stand-in for the Unity engine (Unity 4 API names): not the engine, only the members that the
// game's scripts call, enough to run them without a renderer. Host (not Unity API) is the
// driver that the example and the tests use to run frames, tap objects and set the mouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		// Copies a GameObject with its children and components; references inside the copy point into the copy.
		public static Object Instantiate(Object original)
		{
			Component c = original as Component;
			GameObject src = c != null ? c.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>();
			GameObject copy = cloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(pair.Value, copyValue(f.GetValue(pair.Key), map));
			if (copy.activeInHierarchy) copy.wake();
			return c != null ? (Object)map[c] : copy;
		}

		static GameObject cloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.activeSelf = false;
			g.transform.parent = parent;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.eulerAngles = src.transform.eulerAngles;
			g.transform.localScale = src.transform.localScale;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
				if (!(c is Transform)) {
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = g;
					g.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in src.transform.children.ToList())
				cloneTree(child.gameObject, g.transform, map);
			g.activeSelf = src.activeSelf;
			return g;
		}

		static object copyValue(object v, Dictionary<object, object> map)
		{
			if (v != null && map.ContainsKey(v)) return map[v];
			Material m = v as Material;
			if (m != null) return m.copy();
			Mesh mesh = v as Mesh;
			if (mesh != null) return new Mesh { vertices = (Vector3[])mesh.vertices.Clone(), colors = (Color[])mesh.colors.Clone() };
			return v;
		}

		/// <summary>
		/// Takes effect at once and calls no OnDestroy, while Unity destroys the object after the
		/// current frame's updates and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject g = obj as GameObject;
			if (g == null) {
				if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
				obj.destroyed = true;
				return;
			}
			g.transform.parent = null;
			foreach (GameObject d in g.tree()) {
				d.destroyed = true;
				Host.objects.Remove(d);
				foreach (Component c in d.components) c.destroyed = true;
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeSelf; } set { SetActive(value); } }

		/// <summary>
		/// Only runs Awake on the woken tree; Unity also sends OnEnable and OnDisable, which this
		/// stub never calls.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (activeInHierarchy) wake();
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in tree()) g.activeSelf = state;
			if (activeInHierarchy) wake();
		}

		internal IEnumerable<GameObject> tree()
		{
			yield return this;
			foreach (Transform c in transform.children.ToList())
				foreach (GameObject g in c.gameObject.tree())
					yield return g;
		}

		// Awake runs once, when a behaviour first sits on an active object.
		internal void wake()
		{
			foreach (GameObject g in tree().ToList())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						if (c is MonoBehaviour && !c.awoken) {
							c.awoken = true;
							Host.call(c, "Awake", null, false);
						}
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) wake();
			return c;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			GameObject g = Host.objects.FirstOrDefault(o => o.name == path[0] && o.activeInHierarchy);
			for (int i = 1; i < path.Length && g != null; i++) {
				Transform t = g.transform.Find(path[i]);
				g = t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return g;
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!Host.send(this, methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		/// <summary>
		/// Logs nothing when no object in the chain has the method, unlike Unity, whose default
		/// options log an error.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (Transform t = transform; t != null; t = t.parent)
				Host.send(t.gameObject, methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			// The yielded value is ignored, so each step resumes on the next frame, where Unity
			// would honour a yielded wait such as WaitForSeconds.
			if (routine.MoveNext())
				Host.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}

		public void StopAllCoroutines() { Host.routines.RemoveAll(r => r.Key == this); }
	}

	public class Transform : Component
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentT; }
			set {
				Vector3 p = position;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p;
			}
		}

		public Vector3 position
		{
			// The parent's rotation and scale are left out here, unlike Unity, which applies them
			// to the world position.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); } set { eulerAngles = value.eulerAngles; } }
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

		public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
		public Transform FindChild(string name) { return Find(name); }
		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
		public void Rotate(float x, float y, float z) { eulerAngles += new Vector3(x, y, z); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Texture : Object { }

	// Holds the downloaded bytes undecoded: there is no renderer.
	public class Texture2D : Texture
	{
		public byte[] bytes;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset;
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		internal Material copy() { return (Material)MemberwiseClone(); }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		/// <summary>
		/// Plays nothing in this stub; Unity plays the clip through the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Gives the first active Camera whatever its tag or enabled flag, while Unity gives the
		/// first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(); } }

		float unit { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - Screen.width / 2f) * unit + c.x, (p.y - Screen.height / 2f) * unit + c.y, p.z + c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one { get { return new Vector2(1, 1); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
		/// <summary>
		/// Drops trailing zeros, so a position prints as (0, 600, 0) where Unity prints (0.0,
		/// 600.0, 0.0).
		/// </summary>
		public override string ToString() { return "(" + x.ToString("0.#") + ", " + y.ToString("0.#") + ", " + z.ToString("0.#") + ")"; }
	}

	// Kept as Euler angles.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		public static float value { get { return (float)rnd.NextDouble(); } }
		public static int seed { set { rnd = new System.Random(value); } }
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step taken from targetFrameRate, 1/60 s when it is unset, while Unity measures
		/// each frame's real time.
		/// </summary>
		public static float deltaTime { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60; } }
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static bool isPlaying = true;
		public static string absoluteURL = "";
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		// The browser is not rebuilt: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		// Missing art: a blank placeholder, outside the scene like an asset.
		public static Object Load(string path)
		{
			GameObject g = new GameObject(path);
			g.AddComponent<Renderer>();
			Host.objects.Remove(g);
			return g;
		}
	}

	// Kept as key=value lines in the file that UNITY_PREFS names.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string file { get { return Environment.GetEnvironmentVariable("UNITY_PREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, string> all
		{
			get {
				if (prefs == null)
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return all.ContainsKey(key) ? int.Parse(all[key]) : defaultValue; }
		public static void SetInt(string key, int value) { all[key] = value.ToString(); }
		public static void Save() { File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value)); }
		internal static void reload() { prefs = null; }
	}

	// A real HTTP GET, finished in the constructor. UNITY_WWW_HOST=host:port sends every request there, path and query kept.
	public class WWW
	{
		public string text, error;
		public Texture2D texture;

		public WWW(string url)
		{
			string host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
			try {
				if (!string.IsNullOrEmpty(host))
					url = "http://" + host + new Uri(url).PathAndQuery;
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) {
					HttpResponseMessage r = client.GetAsync(url).Result;
					byte[] bytes = r.Content.ReadAsByteArrayAsync().Result;
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					text = System.Text.Encoding.UTF8.GetString(bytes);
					texture = new Texture2D { bytes = bytes };
				}
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960×640 unless a test changes them, while Unity reports the real screen.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool down;
		public static bool GetMouseButton(int button) { return button == 0 && down; }
	}

	public class ExecuteInEditMode : Attribute { }
	public class NotRenamed : Attribute { }
	public class NotConverted : Attribute { }

	// The host's part, not Unity API: runs frames, taps objects, sets the mouse, clears the scene.
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) {
				List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
					.Where(b => b.enabled && (Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true))).ToList();
				foreach (MonoBehaviour b in live)
					if (!b.started && b && b.gameObject.activeInHierarchy) {
						b.started = true;
						call(b, "Start", null, false);
					}
				foreach (MonoBehaviour b in live)
					if (b.started && b && b.enabled && b.gameObject.activeInHierarchy)
						call(b, "Update", null, false);
				foreach (var r in routines.ToList()) {
					routines.Remove(r);
					if (r.Key && r.Value.MoveNext())
						routines.Add(r);
				}
			}
		}

		public static void Mouse(Vector3 screenPoint, bool down)
		{
			Input.mousePosition = screenPoint;
			Input.down = down;
		}

		public static void Tap(GameObject g)
		{
			foreach (string m in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseExit" })
				send(g, m, null);
		}

		public static void Clear()
		{
			foreach (GameObject g in objects.ToList()) Object.Destroy(g);
			routines.Clear();
			PlayerPrefs.reload();
			Input.down = false;
			AudioListener.volume = 1;
			Application.targetFrameRate = -1;
			Application.isPlaying = true;
			Application.platform = RuntimePlatform.LinuxPlayer;
			NativePlugin.paid = false;
		}

		internal static bool send(GameObject g, string method, object value)
		{
			bool found = false;
			foreach (Component c in g.components.ToList())
				if (c is MonoBehaviour)
					found |= call(c, method, value, true);
			return found;
		}

		// Calls a method by name, private ones too; an exception is printed and the frame goes on, as in Unity.
		internal static bool call(Component c, string method, object value, bool withArg)
		{
			MethodInfo m;
			string key = c.GetType() + "." + method + withArg;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= (withArg ? 1 : 0));
				methods[key] = m;
			}
			if (m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
			return true;
		}
	}
}
