/*
 * Drives the Menu and Story scenes through Program.Run and checks which scene each input leads to;
 * parallel runs are disabled because the engine's objects, time and input are static.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTests
{
	[Fact]
	public void EveryButtonClicksThenZeroPlaysOneTellsTheStoryTwoQuits()
	{
		// Each pass reloads the Menu, which resets Quitting, so button 2's quit does not carry
		// into button 7's check.
		foreach ((int Button, string Scene, bool Quits) in new[] { (0, "Game", false), (1, "Story", false), (2, "Menu", true), (7, "Menu", false) })
		{
			Program.Load("Menu");
			AudioSource Click = Object.FindObjectOfType<Clicker>().ClickSound;
			Program.Run("click " + Button);
			Assert.True(Click.isPlaying);
			Assert.Equal(Scene, Program.Scene);
			Assert.Equal(Quits, Application.Quitting);
		}
	}

	[Fact]
	public void IntroLoopStarts24SecondsAfterTheMenu()
	{
		Program.Load("Menu");
		AudioSource Intro = Object.FindObjectOfType<Clicker>().IntroLoop;
		Program.Run("");
		// 766 frames come to 23.9375 seconds, and three more frames pass 24.
		Program.Run("wait 23.9");
		Assert.False(Intro.isPlaying);
		Program.Run("wait 0.1");
		Assert.True(Intro.isPlaying);
	}

	[Fact]
	public void EachSpaceShowsTheNextSpriteAndTheOneAfterTheLastGoesToTheMenu()
	{
		Program.Load("Story");
		MistirTuut Story = Object.FindObjectOfType<MistirTuut>();
		foreach (Sprite Sprite in Story.Sprites)
		{
			Program.Run("Space");
			Assert.Same(Sprite, Story.Image.sprite);
		}
		Assert.Equal("Story", Program.Scene);
		Program.Run("Space");
		Assert.Equal("Menu", Program.Scene);
	}
}
