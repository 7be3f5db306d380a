// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members that
// the game's scripts call, and Engine, the host's side of the player loop that Unity runs: Awake,
// Start, Update, FixedUpdate, coroutines, Invoke and the application messages. Nothing is drawn,
// no sound is heard and no scene file is loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		/// <summary>
		/// Unlike Unity, which destroys an object only after the current Update loop, this stub
		/// marks it destroyed at once and takes its components out of the frame loop straight away.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;

			if (obj is Component component)
			{
				Engine.components.Remove(component);
				component.gameObject.components.Remove(component);
			}
			else if (obj is GameObject gameObject)
				foreach (Component c in gameObject.components.ToArray())
					Destroy(c);
		}

		/// <summary>
		/// This stub does nothing here, whereas Unity keeps the object alive through later scene
		/// loads; this stub's scene loads unload nothing anyway.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (((object)a == null || a.destroyed) && ((object)b == null || b.destroyed));
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>
		/// Unity calls Awake inside AddComponent, but this stub runs Awake and Start only at the
		/// next Engine.Step.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartRoutine(this, routine);
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Call(this, methodName));
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.routines.RemoveAll(r => r.body == routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, time = Time.time + time });
		}
	}

	/// <summary>
	/// The host's side: the player loop that a caller steps, the application messages and the keys.
	/// </summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string method;
			public int frame;
			public float time;
		}

		internal static List<Component> components = new List<Component>();
		internal static List<Routine> invokes = new List<Routine>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static List<Routine> routines = new List<Routine>();
		static int frame;

		public static bool HasQuit { get; private set; }
		public static string LoadedScene { get; private set; }

		/// <summary>
		/// Steps frames until the given game time has passed or the application quits.
		/// </summary>
		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			float end = Time.time + seconds;

			while (Time.time < end && !HasQuit)
				Step(deltaTime);
		}

		public static void Step(float deltaTime = 0.02f)
		{
			Time.deltaTime = deltaTime;
			frame++;

			foreach (MonoBehaviour b in behaviours().Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in behaviours().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			// Here FixedUpdate runs once per frame, after Update, whereas Unity runs it on a fixed
			// timestep, zero or more times per frame, before Update.
			foreach (string method in new[] { "Update", "FixedUpdate" })
				foreach (MonoBehaviour b in behaviours().Where(b => b.enabled && b.gameObject.activeSelf))
					if (!b.destroyed)
						Call(b, method);

			foreach (Routine r in routines.ToArray())
			{
				if (r.owner.destroyed)
					routines.Remove(r);
				else if (routines.Contains(r) && frame >= r.frame && Time.time >= r.time)
					resume(r);
			}
			foreach (Routine r in invokes.Where(r => Time.time >= r.time).ToArray())
			{
				invokes.Remove(r);
				if (!r.owner.destroyed)
					Call(r.owner, r.method);
			}
			foreach (AsyncOperation load in loads.ToArray())
			{
				if (load.progress < 0.9f)
					load.progress = Math.Min(0.9f, load.progress + 0.1f);
				else
				{
					load.isDone = true;
					loads.Remove(load);
					LoadedScene = load.sceneName;
				}
			}

			Input.keyUp = null;
			Time.time += deltaTime;
		}

		/// <summary>
		/// Sends a message, such as OnApplicationPause, to every behaviour that has the method.
		/// </summary>
		public static void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours())
				if (!b.destroyed)
					Call(b, message, args);
		}

		/// <summary>
		/// The key reads as released during the next frame.
		/// </summary>
		public static void KeyUp(KeyCode key)
		{
			Input.keyUp = key;
		}

		public static void Quit()
		{
			if (!HasQuit)
			{
				HasQuit = true;
				Send("OnApplicationQuit");
			}
		}

		internal static object Call(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			resume(r);
		}

		static void resume(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}

			// A yielded null or number waits for the next frame; a WaitForSeconds also waits from now.
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = frame + 1;
			r.time = wait == null ? 0 : Time.time + wait.seconds;
		}

		static MonoBehaviour[] behaviours()
		{
			return components.OfType<MonoBehaviour>().ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>
	/// Loads what ships in the Resources folder beside the program; text files come as TextAsset.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { text = File.ReadAllText(files[0]) };
		}
	}

	/// <summary>
	/// Kept in memory, written to a file under the data folder on Save and read back at the next start.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string FilePath = Path.Combine(AppContext.BaseDirectory, "data", "PlayerPrefs.txt");
		static Dictionary<string, string> values = File.Exists(FilePath) ?
			File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.ContainsKey(key) ? int.Parse(values[key]) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value.ToString();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.ContainsKey(key) ? values[key] : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public enum RuntimePlatform { IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whereas Unity reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		public float progress;
		public bool isDone;
		internal string sceneName;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static KeyCode? keyUp;

		public static bool GetKeyUp(KeyCode key)
		{
			return keyUp == key;
		}
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		float vol = 1;
		bool paused;

		public float volume
		{
			get { return vol; }
			set { vol = Math.Clamp(value, 0f, 1f); }
		}

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Pause()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying |= paused;
			paused = false;
		}

		public void Stop()
		{
			isPlaying = paused = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera[] allCameras
		{
			get { return Engine.components.OfType<Camera>().Where(c => c.enabled).ToArray(); }
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, settable fields in this stub; in Unity they are read-only and come from
		/// the device.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 420;
	}

	public static class Mathf
	{
		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public static Vector3 zero
		{
			get { return new Vector3(); }
		}

		public static Vector3 one
		{
			get { return new Vector3 { x = 1, y = 1, z = 1 }; }
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		/// <summary>
		/// Angles in degrees, turned about z, then x, then y.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			double cx = Math.Cos(euler.x * Math.PI / 360), sx = Math.Sin(euler.x * Math.PI / 360);
			double cy = Math.Cos(euler.y * Math.PI / 360), sy = Math.Sin(euler.y * Math.PI / 360);
			double cz = Math.Cos(euler.z * Math.PI / 360), sz = Math.Sin(euler.z * Math.PI / 360);

			return new Quaternion
			{
				x = (float)(cy * sx * cz + sy * cx * sz),
				y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz),
				w = (float)(cy * cx * cz + sy * sx * sz)
			};
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public class CreateAssetMenu : Attribute
	{
		public string fileName;
		public string menuName;
		public int order;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// No scene file is loaded: the operation's progress rises frame by frame to 0.9, then it is done.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation load = new AsyncOperation { sceneName = sceneName };
			Engine.loads.Add(load);
			return load;
		}
	}
}
