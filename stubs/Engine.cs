// Stand-in for the Unity engine's running part (Unity can't run here): the frame loop and message
// order, level loading by name, the text trace of what a player sees and hears, and Application,
// Time, Screen, Input, Debug, Random, PlayerPrefs. The host (the example) registers the scene
// builders and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Scene builders by name; names match ignoring case.
		/// </summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		public static bool quit;
		static int frame;
		const float fixedStep = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> waking = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool loading;
		static float fixedLag;
		internal static string nextScene;

		/// <summary>
		/// An object kept out of the scene, to be copied with Instantiate.
		/// </summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true, new Transform()); }

		/// <summary>
		/// A new run: no scene, time at 0, input released.
		/// </summary>
		public static void Reset()
		{
			unload();
			frame = 0;
			quit = false;
			nextScene = null;
			fixedLag = 0;
			Time.time = 0;
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
			Input.fire1 = false;
			Input.endFrame();
		}

		static void unload()
		{
			foreach (GameObject go in objects)
				kill(go);
			objects.Clear();
			doomed.Clear();
		}

		static void kill(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
		}

		/// <summary>
		/// Destroys the scene's objects and builds the named scene; Awake runs once it is complete.
		/// </summary>
		public static void Load(string scene)
		{
			unload();
			loading = true;
			scenes[scene]();
			loading = false;
			trace("scene " + scene + " loaded");
			Component[] wake = waking.ToArray();
			waking.Clear();
			foreach (Component c in wake)
				send(c, "Awake");
		}

		internal static void awake(Component c)
		{
			if (loading)
				waking.Add(c);
			else
				send(c, "Awake");
		}

		internal static void destroyAt(Object obj, float time) { doomed.Add(new KeyValuePair<Object, float>(obj, time)); }

		/// <summary>
		/// One frame of 1/50 s: Start where due, fixed steps (FixedUpdate, then physics) covering
		/// the scaled time, Update, LateUpdate, OnGUI, then due destroys and a pending level load.
		/// </summary>
		public static void Frame()
		{
			frame++;
			Time.deltaTime = fixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			startAll();
			for (fixedLag += Time.deltaTime; fixedLag > fixedStep / 2; fixedLag -= fixedStep)
			{
				broadcast("FixedUpdate");
				Physics.step(fixedStep);
			}
			broadcast("Update");
			broadcast("LateUpdate");
			broadcast("OnGUI");
			GUI.endFrame();
			foreach (KeyValuePair<Object, float> d in doomed.Where(d => d.Value <= Time.time + 1e-4f).ToArray())
			{
				doomed.Remove(d);
				GameObject go = d.Key as GameObject ?? (d.Key as Component)?.gameObject;
				if (go)
				{
					trace("destroyed " + go.name);
					kill(go);
					objects.Remove(go);
				}
			}
			if (nextScene != null)
			{
				string scene = nextScene;
				nextScene = null;
				Load(scene);
			}
			Input.endFrame();
		}

		static bool live(Behaviour b) { return b && b.enabled && b.gameObject.active; }

		static void start(Behaviour b)
		{
			b.started = true;
			send(b, "Start");
		}

		/// <summary>
		/// Start once for each live behaviour not yet started, in creation order, including those
		/// that a Start creates.
		/// </summary>
		static void startAll()
		{
			for (int i = 0; i < objects.Count; i++)
				foreach (Behaviour b in objects[i].components.OfType<Behaviour>().ToArray())
					if (live(b) && !b.started)
						start(b);
		}

		static void broadcast(string message)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				{
					if (live(b) && !b.started)
						start(b);
					if (live(b))
						send(b, message);
				}
		}

		/// <summary>
		/// Calls the named method if the component has one; an exception is logged and play goes
		/// on, as in Unity.
		/// </summary>
		internal static bool send(Component c, string message, object arg = null)
		{
			string key = c.GetType().FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == (arg == null ? 0 : 1));
				methods[key] = m;
			}
			if (m == null)
				return false;
			try
			{
				m.Invoke(c, arg == null ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}

		/// <summary>
		/// One line of what a player sees or hears, tagged with the frame.
		/// </summary>
		internal static void trace(string line) { Console.WriteLine("[" + frame + "] " + line.Replace("\n", "\\n")); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) { Engine.nextScene = name; }

		public static void Quit()
		{
			Engine.trace("application quit");
			Engine.quit = true;
		}
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	public enum KeyCode { Escape, UpArrow }

	/// <summary>
	/// The host sets the pointer, Fire1 and the keys; a key is down for one frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool fire1;
		static bool fire1Before;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && fire1; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static void PressKey(KeyCode key) { keys.Add(key); }

		internal static bool fire1WentDown { get { return fire1 && !fire1Before; } }

		internal static void endFrame()
		{
			fire1Before = fire1;
			keys.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.trace("log: " + message); }
		public static void LogError(object message) { Engine.trace("error: " + message); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random(0);

		/// <summary>
		/// The same seed gives the same numbers.
		/// </summary>
		public static int seed { set { generator = new System.Random(value); } }

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	/// <summary>
	/// Kept in the file that PLAYERPREFS_FILE names (else ~/.golf-range-playerprefs), so a later
	/// run sees them.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> prefs()
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(file))
				file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".golf-range-playerprefs");
			if (file != loadedFrom)
			{
				loadedFrom = file;
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('\t')))
						values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
			}
			return values;
		}

		static void set(string key, string value)
		{
			if (GetString(key) == value && values.ContainsKey(key))
				return;
			values[key] = value;
			File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static string GetString(string key)
		{
			string value;
			return prefs().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static int GetInt(string key)
		{
			int n;
			return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		public static void SetString(string key, string value) { set(key, value); }
		public static void SetInt(string key, int value) { set(key, value.ToString(CultureInfo.InvariantCulture)); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type) { this.type = type; }
	}
}
