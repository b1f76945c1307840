// Stand-in for the Unity engine, which can't run here: only the parts of UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems and UnityEngine.Events that this project's code calls, plus Engine, the frame loop that the
// example host and the tests drive. There is no renderer, audio device or browser: what would be drawn, played or
// opened is kept in fields and written to the log instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The engine's own part: frames at a fixed step, the scene builder that a level load calls, the Resources folder,
	/// what the player opened or asked to quit, and a clean start.
	/// </summary>
	public static class Engine
	{
		public static float frameTime = 0.02f;
		public static Action<string> sceneBuilder;
		public static Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		public static List<string> openedURLs = new List<string> ();
		public static bool quitRequested;

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Object> destroyQueue = new List<Object> ();
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)> ();
		internal static string pendingLevel;

		/// <summary>
		/// A clean start, as when Unity enters play mode: every object, timer and coroutine is dropped, the clock starts
		/// at zero and the static fields of the stand-ins and of the given script assemblies start over. The saved
		/// PlayerPrefs go too, unless kept as between two runs of a game.
		/// </summary>
		public static unsafe void Reset (bool keepSavedPrefs, params Assembly[] scripts)
		{
			foreach (Type type in scripts.Append (typeof (Engine).Assembly).SelectMany (a => a.GetTypes ()).Where (t => !t.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!field.IsInitOnly && !field.IsLiteral)
					{
						field.SetValue (null, null);
					}
				}
				if (type.TypeInitializer != null)
				{
					// Reflection won't run a type initializer twice, so its code is called directly.
					((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer ()) ();
				}
			}
			if (!keepSavedPrefs)
			{
				PlayerPrefs.DeleteAll ();
			}
		}

		public static void RunFrames (float seconds)
		{
			for (int i = (int)Math.Round (seconds / frameTime); i > 0 && !quitRequested; i--)
			{
				Frame ();
			}
		}

		public static void Frame ()
		{
			Time.unscaledDeltaTime = frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += frameTime;
			foreach (MonoBehaviour behaviour in Running ())
			{
				if (!behaviour.started && behaviour.running)
				{
					behaviour.started = true;
					Send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Running ())
			{
				if (behaviour.started && behaviour.running)
				{
					Send (behaviour, "Update");
				}
			}
			foreach (var invoke in invokes.Where (i => i.due <= Time.time).ToList ())
			{
				invokes.Remove (invoke);
				if (invoke.target != null)
				{
					Send (invoke.target, invoke.method);
				}
			}
			foreach (var routine in routines.ToList ())
			{
				if (routine.owner == null || !routine.owner.gameObject.activeSelf || !Step (routine.routine))
				{
					routines.Remove (routine);
				}
			}
			Input.tapped = false;
			Input.released = null;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject gameObject in objects.Where (g => !g.keep).ToList ())
				{
					Object.DestroyImmediate (gameObject);
				}
				Application.loadedLevelName = level;
				if (sceneBuilder != null)
				{
					sceneBuilder (level);
				}
			}
			while (destroyQueue.Count > 0)
			{
				Object target = destroyQueue[0];
				destroyQueue.RemoveAt (0);
				Object.DestroyImmediate (target);
			}
		}

		/// <summary>A tap: the mouse goes down at this screen position for the next frame.</summary>
		public static void Tap (float x, float y)
		{
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.tapped = true;
		}

		/// <summary>The key is released in the next frame.</summary>
		public static void ReleaseKey (KeyCode key)
		{
			Input.released = key;
		}

		static List<MonoBehaviour> Running ()
		{
			return objects.Where (g => g.activeSelf).SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
		}

		/// <summary>Calls a message such as Awake or Update by name, private ones too; an exception is logged, as Unity does.</summary>
		internal static void Send (Component target, string message)
		{
			MethodInfo method = target.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (method != null)
				{
					method.Invoke (target, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError (e.InnerException);
			}
		}

		/// <summary>
		/// Runs a coroutine to its next yield, false when it has ended; one that yields a WWW goes on once the download
		/// is done.
		/// </summary>
		internal static bool Step (IEnumerator routine)
		{
			try
			{
				if (routine.Current is WWW)
				{
					((WWW)routine.Current).Wait ();
				}
				return routine.MoveNext ();
			}
			catch (Exception e)
			{
				Debug.LogError (e);
				return false;
			}
		}
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool Alive (Object target)
		{
			return (object)target != null && !target.destroyed;
		}

		/// <summary>As in Unity, a destroyed object equals null.</summary>
		public static bool operator == (Object a, Object b)
		{
			return Alive (a) ? (object)a == (object)b : !Alive (b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Instantiate ((Object)original);
		}

		/// <summary>
		/// Clones a GameObject (or a component's GameObject) with its components and their field values; references to
		/// the original or its components point at the clone's.
		/// </summary>
		public static Object Instantiate (Object original)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject clone = new GameObject (source.name + "(Clone)");
			clone.active = false;
			Dictionary<object, object> copies = new Dictionary<object, object> { { source, clone }, { source.transform, clone.transform } };
			foreach (Component part in source.components.Skip (1))
			{
				copies[part] = clone.AddComponent (part.GetType ());
			}
			foreach (var copy in copies.Where (c => c.Key is Component))
			{
				for (Type type = copy.Key.GetType (); type != typeof (Behaviour) && type != typeof (Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue (copy.Key), mapped;
						field.SetValue (copy.Value, value != null && copies.TryGetValue (value, out mapped) ? mapped : value);
					}
				}
			}
			clone.SetActive (source.active);
			return component != null ? (Object)copies[component] : clone;
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy (Object target)
		{
			Engine.destroyQueue.Add (target);
		}

		public static void DestroyImmediate (Object target)
		{
			if (!Alive (target))
			{
				return;
			}
			GameObject gameObject = target as GameObject;
			if (gameObject != null)
			{
				gameObject.SetActive (false);
				gameObject.components.OfType<MonoBehaviour> ().Where (b => b.awake).ToList ().ForEach (b => Engine.Send (b, "OnDestroy"));
				gameObject.components.ForEach (c => c.destroyed = true);
				Engine.objects.Remove (gameObject);
			}
			else
			{
				((Component)target).gameObject.components.Remove ((Component)target);
			}
			target.destroyed = true;
		}

		public static void DontDestroyOnLoad (Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		/// <summary>Active objects only, in the order they were made.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.objects.Where (g => g.activeSelf).SelectMany (g => g.components.Prepend<Object> (g)).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		internal bool keep;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<RectTransform> ();
			Engine.objects.Add (this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		/// <summary>On an active object the new component's Awake and OnEnable run at once.</summary>
		internal Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			Enable (component);
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> ()
		{
			return components.OfType<T> ().ToArray ();
		}

		/// <summary>Activation wakes components that never woke (Awake, then OnEnable); deactivation calls OnDisable.</summary>
		public void SetActive (bool value)
		{
			if (active == value || destroyed)
			{
				return;
			}
			active = value;
			foreach (Component component in components.ToList ())
			{
				if (value)
				{
					Enable (component);
				}
				else if (component is MonoBehaviour && ((MonoBehaviour)component).awake)
				{
					Engine.Send (component, "OnDisable");
				}
			}
		}

		void Enable (Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || !active)
			{
				return;
			}
			if (!behaviour.awake)
			{
				behaviour.awake = true;
				Engine.Send (behaviour, "Awake");
			}
			if (behaviour.running)
			{
				Engine.Send (behaviour, "OnEnable");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awake;
		internal bool started;

		internal bool running { get { return !destroyed && enabled && gameObject.activeSelf; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine (IEnumerator routine)
		{
			if (Engine.Step (routine))
			{
				Engine.routines.Add ((this, routine));
			}
		}

		/// <summary>Calls the method by name after that many seconds of scaled time.</summary>
		public void Invoke (string methodName, float time)
		{
			Engine.invokes.Add ((this, methodName, Time.time + time));
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Rect rect;

		public void SetSizeWithCurrentAnchors (Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
			{
				rect.width = size;
			}
			else
			{
				rect.height = size;
			}
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float realtimeSinceStartup;
		public static float timeScale = 1;
	}

	public static class Application
	{
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static string loadedLevelName = string.Empty;
		/// <summary>False: this runs as a player, so the ad code fetches.</summary>
		public static bool isEditor;

		/// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes and the host builds the level.</summary>
		public static void LoadLevel (string name)
		{
			Engine.pendingLevel = name;
		}

		public static void OpenURL (string url)
		{
			Debug.Log ("Application.OpenURL: " + url);
			Engine.openedURLs.Add (url);
		}

		public static void Quit ()
		{
			Debug.Log ("Application.Quit");
			Engine.quitRequested = true;
		}

		internal static void Log (string message, LogType type)
		{
			if (logMessageReceived != null)
			{
				logMessageReceived (message, string.Empty, type);
			}
		}
	}

	public enum LogType { Error, Log }

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
			Application.Log ("" + message, LogType.Log);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
			Application.Log ("" + message, LogType.Error);
		}
	}

	/// <summary>What the host registered under a path, as Unity's Resources folders hold prefabs.</summary>
	public static class Resources
	{
		public static Object Load (string path)
		{
			Object found;
			return Engine.resources.TryGetValue (path, out found) ? found : null;
		}

		public static T Load<T> (string path) where T : Object
		{
			return Load (path) as T;
		}
	}

	/// <summary>Saved in a file, PLAYERPREFS_FILE or PlayerPrefs.txt beside the program, so that the next run sees it.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists (FilePath) ? File.ReadAllLines (FilePath).Select (l => l.Split ('\t')).ToDictionary (f => f[0], f => int.Parse (f[1])) : new Dictionary<string, int> ();
				}
				return values;
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			int value;
			return Values.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Values[key] = value;
			File.WriteAllLines (FilePath, values.Select (v => v.Key + "\t" + v.Value));
		}

		public static void DeleteAll ()
		{
			Values.Clear ();
			File.Delete (FilePath);
		}
	}

	public enum KeyCode { Escape }

	/// <summary>Set by the host for one frame (Engine.Tap, Engine.ReleaseKey).</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool tapped;
		internal static KeyCode? released;

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && tapped;
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return released == key;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 one { get { return new Vector2 (1, 1); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		/// <summary>At most maxDistanceDelta toward the target, never past it.</summary>
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
			float distance = (float)Math.Sqrt (dx * dx + dy * dy + dz * dz);
			if (distance <= maxDistanceDelta || distance == 0)
			{
				return target;
			}
			float part = maxDistanceDelta / distance;
			return new Vector3 (current.x + dx * part, current.y + dy * part, current.z + dz * part);
		}

		public override string ToString ()
		{
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color cyan { get { return new Color (0, 1, 1, 1); } }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public static implicit operator Color32 (Color c)
		{
			Func<float, byte> channel = v => (byte)Math.Round (Math.Clamp (v, 0, 1) * 255);
			return new Color32 { r = channel (c.r), g = channel (c.g), b = channel (c.b), a = channel (c.a) };
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2 (width, height); } }
	}

	public static class Mathf
	{
		public static int Max (int a, int b)
		{
			return Math.Max (a, b);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>No audio device here: Play only records that it played.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
			Debug.Log ("AudioSource plays " + (clip != null ? clip.name : "nothing") + (mute ? " (muted)" : string.Empty));
		}
	}

	public enum TextureFormat { RGB24 }

	/// <summary>Keeps the image file as it came; the size is read from a PNG header.</summary>
	public class Texture2D : Object
	{
		public int width;
		public int height;
		public byte[] data;

		public Texture2D (int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = false)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	/// <summary>A real HTTP GET through HttpClient, which honours the machine's http_proxy setting.</summary>
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		Task<byte[]> download;
		byte[] data;
		string fault;

		public WWW (string url)
		{
			download = Get (url);
		}

		static async Task<byte[]> Get (string url)
		{
			using (HttpResponseMessage response = await client.GetAsync (url))
			{
				response.EnsureSuccessStatusCode ();
				return await response.Content.ReadAsByteArrayAsync ();
			}
		}

		internal void Wait ()
		{
			if (data != null)
			{
				return;
			}
			try
			{
				data = download.Result;
			}
			catch (AggregateException e)
			{
				data = new byte[0];
				fault = e.InnerException.Message;
			}
		}

		public string error { get { Wait (); return fault; } }

		public string text { get { Wait (); return Encoding.UTF8.GetString (data); } }

		public Texture2D texture
		{
			get
			{
				Texture2D image = new Texture2D (0, 0);
				LoadImageIntoTexture (image);
				return image;
			}
		}

		public void LoadImageIntoTexture (Texture2D image)
		{
			Wait ();
			image.data = data;
			if (data.Length >= 24 && Encoding.ASCII.GetString (data, 1, 3) == "PNG")
			{
				image.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				image.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu (string itemName)
		{
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}

	public class Scrollbar : MonoBehaviour
	{
		public float value;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;

		/// <summary>What typing into the field does.</summary>
		public void SetTextWithoutNotify (string input)
		{
			text = input;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown (PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp (PointerEventData eventData);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener (UnityAction call)
		{
			calls += call;
		}

		public void RemoveListener (UnityAction call)
		{
			calls -= call;
		}

		public void Invoke ()
		{
			if (calls != null)
			{
				calls ();
			}
		}
	}
}
