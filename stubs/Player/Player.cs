// The console player: it does the engine's player's part on the engine stand-in (stubs/UnityEngine). It
// builds a scene (Scenes.cs), runs the frames, takes one typed command a line from standard input and
// prints what the screen and the speakers would show. Start: dotnet run --project stubs/Player -- [scene]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Player
{
	readonly TextWriter output;

	public Player(TextWriter output, string prefsFile, string scene)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		this.output = output;
		Engine.Reset();
		Engine.told = line => output.WriteLine(line);
		PlayerPrefs.Open(prefsFile);
		Load(scene);
		Frame();
		output.WriteLine(ScreenLine());
	}

	public bool Quit { get { return Engine.quit; } }

	public static void Main(string[] args)
	{
		try
		{
			var player = new Player(Console.Out, "playerprefs.txt", args.Length > 0 ? args[0] : "RailBall");
			string line;
			while (!player.Quit && (line = Console.ReadLine()) != null)
				player.Run(line);
		}
		catch (ArgumentException e)
		{
			Console.WriteLine("error: " + e.Message);
			Environment.ExitCode = 1;
		}
	}

	void Load(string scene)
	{
		// Every object of the old scene is dropped here, unlike the engine, where objects kept by
		// DontDestroyOnLoad outlive a level load.
		Engine.Clear();
		Scenes.Build(scene);
		output.WriteLine("scene loaded: " + scene);
	}

	// One frame, then the scene that a script asked for, as the engine loads it after the frame.
	void Frame()
	{
		Engine.RunFrame();
		if (Engine.levelToLoad != null) Load(Engine.levelToLoad);
	}

	void Frames(float seconds)
	{
		// Every frame here lasts Engine.Step (0.02 s), unlike the engine's frames, which last as
		// long as they take. The count is the ceiling of seconds / 0.02, less a small tolerance,
		// so wait 1.1 runs 55 frames, and wait 0 or a negative time runs none.
		for (int n = (int)Math.Ceiling(seconds / Engine.Step - 1e-3); n > 0 && !Quit; n--)
			Frame();
	}

	void Press(Vector3 at)
	{
		Input.mousePosition = at;
		Input.touching = true;
		Frame();
	}

	void Release()
	{
		Input.touching = false;
		Frame();
	}

	public void Run(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		try
		{
			Do(w);
		}
		catch (ArgumentException e)
		{
			output.WriteLine("error: " + e.Message);
		}
		output.WriteLine(ScreenLine());
	}

	void Do(string[] w)
	{
		string name = string.Join(" ", w.Skip(1));
		Vector3 centre = new Vector3(Screen.currentResolution.width / 2f, Screen.currentResolution.height / 2f, 0);
		switch (w[0])
		{
			case "click":
				float x, y;
				Press(w.Length == 3 && float.TryParse(w[1], out x) && float.TryParse(w[2], out y) ? new Vector3(x, y, 0) : ScreenPoint(Named(name)));
				Release();
				break;
			case "hold":
				Press(ScreenPoint(Named(string.Join(" ", w.Skip(1).Take(w.Length - 2)))));
				Frames(Number(w, w.Length - 1));
				Release();
				break;
			case "swipe":
				if (Word(w, 1) != "left" && w[1] != "right") throw new ArgumentException("swipe left or swipe right");
				Press(centre);
				Input.mousePosition = centre + new Vector3((w[1] == "left" ? -0.4f : 0.4f) * Screen.currentResolution.width, 0, 0);
				Frame();
				Release();
				Frames(1);
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(w, 1), Number(w, 2), Number(w, 3));
				break;
			case "key":
				float seconds = Number(w, 2);
				Input.keys.Add(w[1]);
				Frames(seconds);
				Input.keys.Remove(w[1]);
				break;
			case "wait":
				Frames(Number(w, 1));
				break;
			case "touch":
				var trigger = Named(name);
				if (!trigger.activeInHierarchy) throw new ArgumentException(name + " is not in play");
				Engine.Enter(Named("Ball"), trigger);
				Frame();
				break;
			case "leave":
				Engine.Leave(Named("Ball"), Named(name));
				Frame();
				break;
			case "show":
				output.WriteLine(Show(Named(name)));
				break;
			default:
				throw new ArgumentException("unknown command " + w[0]);
		}
	}

	static string Word(string[] w, int i)
	{
		if (i >= w.Length) throw new ArgumentException(w[0] + ": too few words");
		return w[i];
	}

	static float Number(string[] w, int i)
	{
		float f;
		if (!float.TryParse(Word(w, i), out f)) throw new ArgumentException(w[0] + ": " + w[i] + " is not a number");
		return f;
	}

	// The first active object of that name in the scene, else the first inactive one.
	public static GameObject Named(string name)
	{
		if (name == "") throw new ArgumentException("a name is missing");
		var o = Engine.objects.Where(x => x.name == name).OrderBy(x => !x.activeInHierarchy).FirstOrDefault();
		if (o == null) throw new ArgumentException("nothing is named " + name);
		return o;
	}

	// A GUI element's centre, or where the main camera sees the object.
	static Vector3 ScreenPoint(GameObject o)
	{
		var gui = o.GetComponent<GUITexture>();
		if (gui == null) return Camera.main.WorldToScreenPoint(o.transform.position);
		Rect r = gui.screenRect;
		return new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
	}

	static string Show(GameObject o)
	{
		string s = o.name + ": position " + o.transform.position + ", rotation " + o.transform.rotation.eulerAngles
			+ ", active " + o.activeInHierarchy + ", scale " + o.transform.localScale;
		var gui = o.GetComponent<GUITexture>();
		if (gui != null) s += ", gui enabled " + gui.enabled + " texture " + gui.texture.name + " inset " + gui.pixelInset;
		if (o.rigidbody != null) s += ", body mass " + o.rigidbody.mass + " velocity " + o.rigidbody.velocity + " kinematic " + o.rigidbody.isKinematic;
		if (o.renderer != null)
			for (int i = 0; i < o.renderer.materials.Length; i++)
				s += ", material " + i + string.Concat(o.renderer.materials[i].values.Select(v => " " + v.Key + "=" + (v.Value is Texture ? ((Texture)v.Value).name : v.Value)));
		if (o.animation != null) s += ", animation " + o.animation.clip.name + (o.animation.isPlaying ? " playing" : " stopped");
		if (o.audio != null) s += ", audio " + (o.audio.isPlaying ? o.audio.clip.name + " playing" : "silent");
		return s;
	}

	// The GUI elements shown, and what OnGUI drew in the last frame.
	static string ScreenLine()
	{
		var shown = Engine.objects.Select(o => o.GetComponent<GUITexture>())
			.Where(g => g != null && g.enabled && g.gameObject.activeInHierarchy && g.pixelInset.width > 0 && g.pixelInset.height > 0);
		return "screen: " + string.Join(" ", shown.Select(g => g.name + "=" + g.texture.name))
			+ (Engine.drawn.Count > 0 ? " | drawn: " + string.Join(" ", Engine.drawn) : "");
	}
}
