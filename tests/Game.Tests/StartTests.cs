using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// Job: the start. Boot and intro lead to the menu, which loads the game behind it, and the demo's autopilot
	/// shoots pills and scores.
	/// </summary>
	[Fact]
	public void StartReachesTheMenuWithTheDemoScoringKills()
	{
		Engine.LoadScene(Scenes.First);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Menu", 30f));
		Assert.NotNull(Object.FindObjectOfType<IntakeMenuController>());
		Assert.True(RunUntil(() => Game != null && Game.CheckIfAttractMode(), 20f));
		Assert.True(RunUntil(() => Game.scoreManager.currentScore > 0, 30f));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the demo. When the powerup its cursor flies to falls into the kill zone before the cursor gets there,
	/// the demo drops it and goes on shooting.
	/// </summary>
	[Fact]
	public void DemoGoesOnWhenThePowerupItAimsAtIsGone()
	{
		GameManager game = StartAtMenu();
		game.attractMode.chanceOfHittingSpecialItem = 1f;
		game.powerups.SpawnPowerup(new Vector3(20f, 10f, 0f), 0);
		Powerup powerup = Object.FindObjectOfType<Powerup>();
		FieldInfo target = typeof(LockedCursorMover).GetField("_lerpTarget", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(RunUntil(() => (Transform)target.GetValue(game.cursor) == powerup.transform, 5f));
		powerup.transform.position = Object.FindObjectOfType<KillZoneController>().transform.position;
		Assert.True(RunUntil(() => powerup == null, 1f));
		int score = game.scoreManager.currentScore;
		Assert.True(RunUntil(() => game.scoreManager.currentScore > score, 10f));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the title's tip. Its title and its body sit the tip's spacing apart.
	/// </summary>
	[Fact]
	public void TitleTipSitsItsSpacingBesideItsTitle()
	{
		StartAtMenu();
		GameTips tips = Object.FindObjectOfType<GameTips>();
		Assert.Equal(tips.spacing, tips.body.renderer.bounds.min.x - tips.title.renderer.bounds.max.x, 3);
	}

	/// <summary>
	/// Job: the clouds behind the demo drift left in one line, each the same step from the next, the one that
	/// left the line at its left bound moved to its right end.
	/// </summary>
	[Fact]
	public void CloudsDriftInOneEvenLine()
	{
		StartAtMenu();
		Run(3f);
		List<float> xs = new List<float>();
		foreach (Quad cloud in Object.FindObjectOfType<QuadTranslater>().GetComponentsInChildren<Quad>())
		{
			xs.Add(cloud.transform.position.x);
		}
		xs.Sort();
		for (int i = 1; i < xs.Count; i++)
		{
			Assert.Equal(40f * 0.995f, xs[i] - xs[i - 1], 2);
		}
	}

	/// <summary>
	/// Job: the intro movie plays until it ends, or until a key is pressed.
	/// </summary>
	[Fact]
	public void IntroSkipsOnAKeyPress()
	{
		Engine.LoadScene("Intro");
		Run(1.5f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Engine.PressKey(KeyCode.Space);
		Run(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
