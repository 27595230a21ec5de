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
