using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: starts the boot scene, runs the player loop frame by frame with scripted input (ScriptedUser: one
/// game from Play to its name on the local board, which it then opens), until the user is done, and prints what
/// the screen shows (texts as they change, debug GUI, animations, scene loads, URLs, quit).
/// Options: --frames N (frame limit), --data DIR (the data folder for prefs and boards), --debug (a debug build: the
/// scenes hold the debug tools, and Tab is pressed at the menu to show the debug keys), --steam (the boards on the
/// Steam platform, with a Steam client running beside the game: Scenes.StartSteam). The scores server stand-in runs
/// beside it on this machine, and what it holds is printed at the end.
/// </summary>
public static class Program
{
	public const float FrameTime = 1f / 60f;

	public static int Main(string[] args)
	{
		int frames = 12000;
		string data = Path.Combine(AppContext.BaseDirectory, "data-run");
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			if (args[i] == "--data") data = args[i + 1];
		}
		Scenes.debug = Array.IndexOf(args, "--debug") >= 0;
		if (Array.IndexOf(args, "--steam") >= 0) Scenes.StartSteam();
		ScoreServer server = new ScoreServer();
		Scenes.scoresUrl = server.Url;
		bool debugKeysShown = false;
		Directory.CreateDirectory(data);
		Engine.Reset(data);
		Scenes.Register();
		ScreenPrinter printer = new ScreenPrinter(Console.Out);
		ScriptedUser user = new ScriptedUser();
		Engine.LoadScene(Scenes.First);
		for (int f = 0; f < frames && !Engine.quitRequested && !user.Done; f++)
		{
			user.Frame();
			if (Scenes.debug && !debugKeysShown && Application.loadedLevelName == "Menu")
			{
				debugKeysShown = true;
				Engine.PressKey(KeyCode.Tab);
			}
			Engine.Step(FrameTime);
			printer.Frame();
		}
		foreach (string e in Engine.errors)
		{
			Console.WriteLine("[error] " + e);
		}
		foreach (Dictionary<string, string> s in server.Scores)
		{
			Console.WriteLine("[server] score_id " + s["score_id"] + ": " + s["name"] + " " + long.Parse(s["score"]).ToString("n0") + ", max combo " + s["max_combo"] + ", level " + s["level"]);
		}
		Console.WriteLine(Engine.quitRequested ? "[quit]" : user.Done ? "[done]" : "[frame limit]");
		return 0;
	}
}

/// <summary>
/// Prints, once per frame, what changed on the screen since the last frame.
/// </summary>
public class ScreenPrinter
{
	readonly TextWriter output;
	readonly Dictionary<int, string> texts = new Dictionary<int, string>();
	readonly HashSet<int> playing = new HashSet<int>();
	string level = "";
	string gui = "";
	int urls;

	public ScreenPrinter(TextWriter output) { this.output = output; }

	public void Frame()
	{
		if (Application.loadedLevelName != level)
		{
			level = Application.loadedLevelName;
			output.WriteLine("[scene] " + level);
		}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Text(t, t.renderer == null || t.renderer.enabled ? t.text : null);
		}
		foreach (GUIText t in UnityEngine.Object.FindObjectsOfType<GUIText>())
		{
			Text(t, t.enabled ? t.text : null);
		}
		foreach (Animation a in UnityEngine.Object.FindObjectsOfType<Animation>())
		{
			if (a.isPlaying && playing.Add(a.GetInstanceID()))
			{
				output.WriteLine("[anim] " + a.name + " plays");
			}
			else if (!a.isPlaying)
			{
				playing.Remove(a.GetInstanceID());
			}
		}
		string shownGui = string.Join(" | ", Engine.gui);
		if (shownGui != gui)
		{
			gui = shownGui;
			output.WriteLine(gui == "" ? "[hide] gui" : "[gui] " + gui);
		}
		while (urls < Engine.openedUrls.Count)
		{
			output.WriteLine("[url] " + Engine.openedUrls[urls++]);
		}
	}

	void Text(Component t, string shown)
	{
		string text = (shown ?? "").Replace("\r", "").Replace("\n", " | ").Replace("\t", " ").Trim(' ', '|');
		string before;
		texts.TryGetValue(t.GetInstanceID(), out before);
		if (text != (before ?? ""))
		{
			texts[t.GetInstanceID()] = text;
			output.WriteLine(text == "" ? "[hide] " + t.name : "[text] " + t.name + ": " + text);
		}
	}
}
