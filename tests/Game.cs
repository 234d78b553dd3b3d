// Drives the console player as a user does, on a save file of its own, and reads what it printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly string saveFile = Path.GetTempFileName();
	public readonly Player player;

	public Game(string scene, string saved = "")
	{
		File.WriteAllText(saveFile, saved);
		player = new Player(output, saveFile, scene);
	}

	// Runs the commands and returns what they printed.
	public string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (var command in commands) player.Run(command);
		return output.ToString().Substring(from);
	}

	// Chooses the stage on the stage menu, starts it and waits for the start sound to end.
	public void Play(int stage)
	{
		Run("click Stages[" + (stage - 1) + "]", "click StartGamebtn", "wait 1.1");
	}

	public GameObject this[string name] { get { return Player.Named(name); } }

	public string Output { get { return output.ToString(); } }

	// The texture that the screen shows for the GUI element, or null.
	public string Showing(string gui)
	{
		string screen = Output.Split('\n').Last(l => l.StartsWith("screen:")).Split(" | ")[0];
		return screen.Split(' ').Where(t => t.StartsWith(gui + "=")).Select(t => t.Substring(gui.Length + 1)).FirstOrDefault();
	}

	public Rect Inset(string gui) { return this[gui].GetComponent<GUITexture>().pixelInset; }

	public string Saved { get { return File.ReadAllText(saveFile); } }

	public static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	public void Dispose()
	{
		File.Delete(saveFile);
		Assert.DoesNotContain("exception", output.ToString());
	}
}
