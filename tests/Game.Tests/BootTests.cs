using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>
	/// Job: the boot splash. Lines appear one at a time, the text hides when the winners animation plays, and the
	/// next scene is asked for once, after the animation ends.
	/// </summary>
	[Fact]
	public void BootChecklistTypesLineByLineThenPlaysWinnersAndLoadsNextScene()
	{
		int loads = 0;
		Engine.LoadScene(Scenes.First);
		ArcadeStart boot = Object.FindObjectOfType<ArcadeStart>();
		Engine.RegisterScene(boot.sceneToLoad, () => loads++);

		int lines = 0;
		string last = "";
		for (int f = 0; f < 600 && !boot.winners.isPlaying; f++)
		{
			Engine.Step(Program.FrameTime);
			string shown = boot.text.text;
			if (shown != last)
			{
				Assert.Equal(last.Split('\n').Length + 1, shown.Split('\n').Length);
				lines++;
				last = shown;
			}
		}
		Assert.Contains("aggressive\tGO", last);
		Assert.Equal(8, lines);
		Assert.True(boot.winners.isPlaying);
		Engine.Step(Program.FrameTime);
		Assert.False(boot.text.renderer.enabled);
		Assert.Equal(0, loads);

		for (int f = 0; f < 600 && boot != null && loads == 0; f++)
		{
			Assert.True(boot.winners.isPlaying || loads == 0);
			Engine.Step(Program.FrameTime);
		}
		Run(1f);
		Assert.Equal(1, loads);
		Assert.Empty(Engine.errors);
	}
}
