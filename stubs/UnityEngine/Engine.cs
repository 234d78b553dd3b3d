// Stand-in for the Unity engine's player loop and its static services (Time, Input, Screen, Application,
// PlayerPrefs, Handheld, Graphics). The host, the console player in stubs/Player, builds a scene, sets
// the input, reports contacts and runs one frame a call; what would be seen or heard reaches it by Tell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 0.02f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<string> drawn = new List<string>();
		static readonly List<GameObject[]> contacts = new List<GameObject[]>();
		public static Action<string> told;
		public static string levelToLoad;
		public static bool quit;
		static int frames;

		public static void Tell(string line)
		{
			if (told != null) told(line);
		}

		// Drops the scene, before the next one is built.
		public static void Clear()
		{
			objects.Clear();
			contacts.Clear();
			drawn.Clear();
			levelToLoad = null;
		}

		// Both sides get OnTriggerEnter now, and OnTriggerStay each frame until Leave.
		public static void Enter(GameObject a, GameObject b)
		{
			contacts.Add(new[] { a, b });
			Send(a, "OnTriggerEnter", b.collider);
			Send(b, "OnTriggerEnter", a.collider);
		}

		public static void Leave(GameObject a, GameObject b)
		{
			contacts.RemoveAll(c => c[0] == a && c[1] == b);
		}

		static void Send(GameObject o, string method, object value)
		{
			if (o.activeInHierarchy)
				foreach (var script in o.components.OfType<MonoBehaviour>().ToList())
					Call(script, method, value);
		}

		// As in the engine, a script's exception is reported and the frame goes on.
		static void Call(MonoBehaviour script, string method, object value = null)
		{
			try
			{
				script.Call(method, value);
			}
			catch (Exception e)
			{
				Tell("exception in " + script.GetType().Name + "." + method + ": " + e.GetType().Name + ": " + e.Message);
			}
		}

		public static void RunFrame()
		{
			Time.time = ++frames * Step;
			foreach (var body in objects.Where(o => o.activeInHierarchy && o.rigidbody != null).Select(o => o.rigidbody))
				if (!body.isKinematic) body.transform.position = body.transform.position + body.velocity * Step;
			foreach (var c in contacts.ToList())
			{
				Send(c[0], "OnTriggerStay", c[1].collider);
				Send(c[1], "OnTriggerStay", c[0].collider);
			}

			var scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var s in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy).ToList())
			{
				s.started = true;
				Call(s, "Start");
			}
			foreach (var method in new[] { "Update", "LateUpdate", "OnPreCull", "OnGUI" })
			{
				if (method == "OnGUI") drawn.Clear();
				foreach (var s in scripts)
					if (s.started && s.gameObject.activeInHierarchy && (method != "OnPreCull" || s.camera != null))
						Call(s, method);
			}
			Input.touchedBefore = Input.touching;
		}

		// A new game: time from zero, no input.
		public static void Reset()
		{
			Clear();
			frames = 0;
			Time.time = 0;
			quit = false;
			Input.touching = Input.touchedBefore = false;
			Input.keys.Clear();
			Input.acceleration = Vector3.zero;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return Engine.Step; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool touching;
		internal static bool touchedBefore;
		public static Vector3 acceleration;
		public static readonly HashSet<string> keys = new HashSet<string>();

		// True in the frame that the touch began.
		public static bool GetMouseButtonDown(int button) { return touching && !touchedBefore; }
		public static bool GetMouseButton(int button) { return touching; }
		public static bool GetKey(string name) { return keys.Contains(name); }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static Resolution currentResolution = new Resolution { width = 1280, height = 800 };
		static int sleep;

		public static int sleepTimeout
		{
			get { return sleep; }
			set { sleep = value; Engine.Tell("screen sleep timeout: " + value); }
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }

		public static void Quit()
		{
			Engine.quit = true;
			Engine.Tell("quit");
		}
	}

	// Save writes them to the file that the host names, so that progress lasts from one run to the next.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path).Where(l => l.Contains('=')))
					values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
		}

		public static int GetInt(string key)
		{
			int value;
			values.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value) { values[key] = value; }

		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { Engine.Tell("vibrate"); }
	}

	public static class Graphics
	{
		// Kept for the host, which shows what OnGUI drew in the last frame.
		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.drawn.Add(image.name + "@" + position.x + "," + position.y);
		}
	}
}
