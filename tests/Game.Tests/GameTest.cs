using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts every test from a clean engine with a fresh data folder and the example's scenes registered.
/// </summary>
public abstract class GameTest
{
	static Dictionary<FieldInfo, object> firstStatics;

	/// <summary>
	/// The scores server on this machine that the game scene's score manager posts to.
	/// </summary>
	static readonly ScoreServer scores = new ScoreServer();

	protected GameTest()
	{
		NewProcess();
		string data = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Engine.Reset(data);
		UnityEngine.Random.InitState(1);
		Scenes.scoresUrl = scores.Url;
		Scenes.Register();
	}

	/// <summary>
	/// The game's static fields as a new start of the program has them.
	/// </summary>
	protected static void NewProcess()
	{
		if (firstStatics == null)
		{
			firstStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameManager).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral && !f.IsInitOnly) firstStatics[f] = f.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> f in firstStatics)
		{
			f.Key.SetValue(null, f.Value);
		}
	}

	/// <summary>
	/// A new start of the program on the same data folder.
	/// </summary>
	protected static void Restart()
	{
		NewProcess();
		Engine.Reset(Engine.dataPath);
		Scenes.Register();
		Google.analytics = null;
	}

	protected static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += Program.FrameTime)
		{
			Engine.Step(Program.FrameTime);
		}
	}

	/// <summary>
	/// Runs frames with the example's scripted user at the mouse and keys until the condition holds.
	/// </summary>
	protected static bool PlayUntil(ScriptedUser user, Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds; t += Program.FrameTime)
		{
			if (condition())
			{
				return true;
			}
			user.Frame();
			Engine.Step(Program.FrameTime);
		}
		return condition();
	}

	/// <summary>
	/// Runs frames until the condition holds; false if it did not within the time.
	/// </summary>
	protected static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds; t += Program.FrameTime)
		{
			if (condition())
			{
				return true;
			}
			Engine.Step(Program.FrameTime);
		}
		return condition();
	}

	/// <summary>
	/// Loads the menu scene as the intro would, and runs until the demo plays behind it.
	/// </summary>
	protected static GameManager StartAtMenu()
	{
		Engine.LoadScene("Menu");
		RunUntil(() => Game != null && Game.CheckIfAttractMode(), 20f);
		return Game;
	}

	/// <summary>
	/// Adds an achievement earned by the named AchievementLogic listener with its first parameter set, as the achievement
	/// settings would hold it, and restarts the settings so its listener is registered.
	/// </summary>
	protected static Achievement AddAchievement(string guid, string title, string method, int firstParameter)
	{
		AchievementSettings settings = Settings<AchievementSettings>.Instance;
		Achievement achievement = new Achievement();
		achievement.guid = guid;
		achievement.title = title;
		achievement.listener.methodName = method;
		achievement.listener.parameters.AddRange(AchievementListener.ExtractParameters(typeof(AchievementLogic).GetMethod(method)));
		achievement.listener.parameters[0].intValue = firstParameter;
		settings.achievements.Add(achievement);
		settings.enabled = false;
		settings.enabled = true;
		return achievement;
	}

	protected static GameManager Game
	{
		get { return Settings<GlobalReferenceSettings>.Instance == null ? null : Settings<GlobalReferenceSettings>.Instance.game; }
	}
}

