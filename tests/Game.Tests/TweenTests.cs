using UnityEngine;
using Xunit;

public class TweenTests : GameTest
{
	/// <summary>
	/// The level-up banner's tweens (iTween MoveTo with delay and oncomplete): it eases to the pause point, holds,
	/// eases to the end, and DoneMoving (a private oncomplete) puts it back where it began.
	/// </summary>
	[Fact]
	public void LevelUpBannerEasesToPauseHoldsThenEndsAndReturnsOnComplete()
	{
		GameSettings settings = new GameObject("GameSettings").AddComponent<GameSettings>();
		settings.levelUpTweenDuration = 1f;
		settings.levelUpPauseDuration = 0.5f;
		settings.levelUpPausePosPercent = 0.4f;
		LevelUpEffect banner = new GameObject("LevelUp").AddComponent<LevelUpEffect>();
		Engine.Step(Program.FrameTime);

		banner.Go(new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 0f));
		Run(0.5f);
		Assert.Equal(-2f, banner.transform.position.x, 2);
		Run(0.3f);
		Assert.Equal(-2f, banner.transform.position.x, 2);
		Run(0.5f);
		Assert.InRange(banner.transform.position.x, -1.9f, 9.9f);
		Run(0.5f);
		Assert.Equal(-10f, banner.transform.position.x, 2);
		Assert.Null(banner.GetComponent<iTween>());
		Assert.Empty(Engine.errors);
	}
}
