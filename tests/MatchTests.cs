/*
 * Plays the Game scene through Program.Run, feeding it the same line commands the host reads, and
 * then checks the game's state. The constructor gives each test a fresh scene and runs one empty
 * frame, and Hand fixes the players' charms so random deals cannot sway the outcome. For Tribal, Q
 * W E A S D select the six colours from Gray to Prism, and Alpha1 to Alpha3 summon into the left,
 * middle and right lanes; Emperor uses Keypad7 for Gray and Keypad2 for the middle lane. The
 * engine's state is static, so tests cannot run in parallel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
	readonly GameController Game;
	readonly Player Tribal, Emperor;

	public MatchTests()
	{
		Program.Load("Game");
		// Start runs only inside a frame, so this empty frame runs it for every script before a
		// test reads the game.
		Program.Run("");
		Game = GameController.Instance;
		Tribal = Player.Player1;
		Emperor = Player.Player2;
	}

	static void Run(params string[] lines)
	{
		foreach (string Line in lines)
		{
			Program.Run(Line);
		}
	}

	/// <summary>
	/// Only the list is replaced, keeping the given order.
	/// </summary>
	static void Hand(Player player, params Charm[] charms)
	{
		player.Charms.Clear();
		player.Charms.AddRange(charms);
	}

	static int[] Lit(Image[] lights)
	{
		return Enumerable.Range(0, 7).Where(i => lights[i].enabled).ToArray();
	}

	[Fact]
	public void MatchStartsAtFullHealthWithSevenCharmsDealtAndShown()
	{
		Assert.Equal(new[] { 50, 50 }, new[] { Tribal.Health, Emperor.Health });
		Assert.Equal(new[] { 50f, 50f }, new[] { Game.TribalSlider.maxValue, Game.EmperorSlider.maxValue });
		Assert.Equal(new[] { "% 100", "% 100" }, new[] { Game.TribalText.text, Game.EmperorText.text });
		foreach (Player Player in new[] { Tribal, Emperor })
		{
			Assert.Equal(7, Player.Charms.Count);
			Assert.DoesNotContain(Charm.None, Player.Charms);
			Assert.True(Player.Charms.Count(c => c == Charm.Prism) <= 1);
		}
		for (int i = 0; i < 7; i++)
		{
			Assert.Same(Game.CharmSprites[(int) Tribal.Charms[i] - 1], Game.TribalInventory[i].sprite);
			Assert.Same(Game.EmperorLetterSprites[(int) Emperor.Charms[i] - 1], Game.EmperorLetters[i].sprite);
		}
	}

	[Fact]
	public void EveryGenerateTimeAHandWithRoomGainsACharm()
	{
		// 5.1 seconds is 163 frames, which passes the first GenerateTime while both hands are
		// still full.
		Run("wait 5.1");
		Assert.False(Game.GemSpawnSound.isPlaying);
		Hand(Tribal, Charm.Red, Charm.Red);
		// 160 more frames add exactly one charm to the two-charm hand, while the full Emperor hand
		// stays at seven.
		Run("wait 5");
		Assert.Equal(3, Tribal.Charms.Count);
		Assert.Equal(7, Emperor.Charms.Count);
		Assert.True(Game.GemSpawnSound.isPlaying);
		Assert.Equal(new[] { true, true, true, false }, Game.TribalInventory.Take(4).Select(i => i.enabled));
	}

	[Fact]
	public void SelectingCountsUpToTheMatchingCharmsThenPrismsAndLightsThemInThatOrder()
	{
		Hand(Tribal, Charm.Gray, Charm.Prism, Charm.Red, Charm.Gray, Charm.Gray, Charm.Green, Charm.Yellow);
		// Gray sits in slots 0 and 3, so two Q presses select two Grays and light those two slots.
		Run("Q", "Q");
		Assert.Equal((Charm.Gray, 2), (Tribal.SelectedCharm, Tribal.SelectedCharmCount));
		Assert.Equal(new[] { 0, 3 }, Lit(Game.TribalLights));
		// Two more Q presses take the third Gray and then the Prism in slot 1; D, the Prism's key,
		// leaves the selection as Gray at four.
		Run("Q", "Q", "D", "D");
		Assert.Equal((Charm.Gray, 4), (Tribal.SelectedCharm, Tribal.SelectedCharmCount));
		Assert.Equal(new[] { 0, 1, 3, 4 }, Lit(Game.TribalLights));
	}

	[Fact]
	public void LaneKeySummonsTheSelectionScaledByItsCountAndBlueRepeatsTheLastColour()
	{
		Hand(Tribal, Charm.Red, Charm.Prism, Charm.Red, Charm.Blue, Charm.Gray, Charm.Blue, Charm.Green);
		// W W selects both Reds and D adds the Prism for a count of 3; the asserted values match
		// Stats' Red row scaled by Multiplier and count: health 10 × 1.5 × 3 = 45, damage 8 × 1.5
		// × 3 = 36, speed 2 × 3 = 6.
		Run("W", "W", "D", "Alpha2", "");
		BaseMinion Minion = Assert.Single(Tribal.MiddleMinions);
		Assert.Equal("TribalRed(Clone)", Minion.gameObject.name);
		Assert.Equal((3, 45, 36, 6f), (Minion.Multiplier, Minion.Health, Minion.Damage, Minion.Speed));
		Assert.Equal((0f, true), (Minion.transform.position.z, Minion.transform.position.x > 9));
		Assert.Equal(new[] { Charm.Blue, Charm.Gray, Charm.Blue, Charm.Green }, Tribal.Charms);
		Assert.True(Game.SummonSound.isPlaying);
		Assert.Contains(Engine.Objects, o => o.name == "SpawnParticle(Clone)");
		// After SpawnTime, S selects Blue, which summons another TribalRed and uses up one Blue.
		Run("wait 1", "S", "Alpha1");
		Assert.Equal("TribalRed(Clone)", Assert.Single(Tribal.LeftMinions).gameObject.name);
		Assert.Equal(new[] { Charm.Gray, Charm.Blue, Charm.Green }, Tribal.Charms);
	}

	[Fact]
	public void PrismFirstAMissingCharmNoSelectionTheSpawnTimeAndAnEarlyBlueSummonNothing()
	{
		Hand(Tribal, Charm.Prism, Charm.Blue, Charm.Red, Charm.Red, Charm.Gray, Charm.Gray, Charm.Green);
		Run("D", "Alpha1");
		Assert.Equal((Charm.None, 0), (Tribal.SelectedCharm, Tribal.SelectedCharmCount));
		// With no colour summoned yet, Blue stays selected and Alpha1 summons nothing.
		Run("S", "Alpha1");
		Assert.Equal(Charm.Blue, Tribal.SelectedCharm);
		Run("A");
		Assert.Equal((Charm.None, 0), (Tribal.SelectedCharm, Tribal.SelectedCharmCount));
		Assert.Empty(Tribal.LeftMinions);
		// Alpha2 comes one frame after Alpha1, inside SpawnTime, so the Gray just selected is not
		// summoned.
		Run("W", "Alpha1", "Q", "Alpha2");
		Assert.Single(Tribal.LeftMinions);
		Assert.Empty(Tribal.MiddleMinions);
		Assert.Equal(Charm.Gray, Tribal.SelectedCharm);
	}

	[Fact]
	public void FrontWalksToTheFarSpawnFollowersKeepTwoUnitsBehindAndAlliesDoNotFight()
	{
		Hand(Tribal, Charm.Gray, Charm.Yellow);
		Run("Q", "Alpha1");
		float Summoned = Time.time;
		Run("wait 1", "A", "Alpha1", "wait 2");
		BaseMinion Front = Tribal.LeftMinions[0], Follower = Tribal.LeftMinions[1];
		Assert.Equal(10 - 2 * (Time.time - Summoned), Front.transform.position.x, 3);
		Assert.Equal(Front.transform.position.x + 2, Follower.transform.position.x, 3);
		// Placing the follower on the front makes the two touch, yet the follower keeps moving at
		// its full speed with no fight particle.
		Follower.transform.position = Front.transform.position;
		Run("");
		Assert.Equal((MinionState.Moving, 4f, false), (Follower.State, Follower.Speed, Follower.FightParticle.activeSelf));
	}

	[Fact]
	public void TouchingEnemiesFightUntilOneDiesAndTheSurvivorWalksOn()
	{
		Hand(Tribal, Charm.Gray, Charm.Red, Charm.Red);
		Hand(Emperor, Charm.Gray);
		Run("Q", "Alpha1", "wait 1", "W Keypad7", "W", "Alpha2 Keypad2");
		BaseMinion Red = Tribal.MiddleMinions[0], Gray = Emperor.MiddleMinions[0], Ally = Tribal.LeftMinions[0];
		// 320 frames is ten seconds, an upper bound on the walk until the two minions meet.
		for (int i = 0; i < 320 && Red.State == MinionState.Moving; i++)
		{
			Run("");
		}
		foreach (BaseMinion Minion in new[] { Red, Gray })
		{
			Assert.Equal((MinionState.Fighting, 0f, true), (Minion.State, Minion.Speed, Minion.FightParticle.activeSelf));
			Assert.Same(Minion.transform, Minion.FightParticle.transform.parent);
		}
		Assert.Contains(Game.FightSounds, s => s.isPlaying);
		Run("");
		// Red at count 2 has 30 health and 24 damage and the Gray has 30 and 15, so one exchange
		// leaves 15 and 6.
		Assert.Equal((15, 6), (Red.Health, Gray.Health));
		// An ally touching the fighter and leaving again ends no fight.
		Ally.transform.position = new Vector3(Red.transform.position.x, 0, 0.8f);
		Run("");
		Ally.transform.position = Game.FirstPositions[0];
		Run("");
		Assert.Equal((MinionState.Fighting, 0f, true), (Red.State, Red.Speed, Red.FightParticle.activeSelf));
		Run("wait 1");
		// The dead Gray is on layer 8, which the Game scene set to ignore layer 0, so the Red no
		// longer touches it.
		Assert.Equal((MinionState.Died, 8), (Gray.State, Gray.gameObject.layer));
		Assert.Empty(Emperor.MiddleMinions);
		Assert.Equal((MinionState.Moving, 4f, false), (Red.State, Red.Speed, Red.FightParticle.activeSelf));
		Assert.Contains(Gray.gameObject, Engine.Objects);
		Run("wait 0.1");
		Assert.DoesNotContain(Gray.gameObject, Engine.Objects);
	}

	[Fact]
	public void MinionAtTheFarEndExplodesAndHurtsTheOtherPlayerByItsShareOfHealth()
	{
		Hand(Tribal, Charm.Gray);
		Run("Q", "Alpha3", "");
		BaseMinion Gray = Tribal.RightMinions[0];
		// 5 of 30 health with Damage 15 deals 2.5, which rounds to 2.
		Gray.Health = 5;
		// 320 frames carry the Gray twenty units at 2 a second to the far end; 48 of MaxHealth 50
		// shows as 96 percent.
		Run("wait 10");
		Assert.Equal((48, 48f, "% 96"), (Emperor.Health, Game.EmperorSlider.value, Game.EmperorText.text));
		Assert.Empty(Tribal.RightMinions);
		Assert.DoesNotContain(Gray.gameObject, Engine.Objects);
		Assert.True(Game.DeathSound.isPlaying);
		Assert.Contains(Engine.Objects, o => o.name == "DeathParticle(Clone)");
	}

	[Fact]
	public void AtZeroHealthTheOtherSideWinsEverythingStopsAndSpaceReturnsToTheMenu()
	{
		Hand(Tribal, Charm.Gray);
		Hand(Emperor, Charm.Gray);
		Emperor.Health = 1;
		Run("Q", "Alpha1", "wait 1.1", "Keypad7", "Keypad2", "");
		BaseMinion Walker = Emperor.MiddleMinions[0];
		Run("wait 10");
		Assert.Equal((true, false, true, false), (Game.IsGameOver, Game.GameLoopSound.isPlaying, Game.TribalWinSound.isPlaying, Game.EmperorWinSound.isPlaying));
		Assert.Equal((true, false), (Game.TribalWinsObject.activeSelf, Game.EmperorWinsObject.activeSelf));
		Vector3 Stopped = Walker.transform.position;
		Hand(Tribal, Charm.Gray);
		// After the win, Q selects nothing, no charm is generated in six seconds, and the walker
		// stays where it stopped.
		Run("Q", "wait 6");
		Assert.Equal(Stopped, Walker.transform.position);
		Assert.Equal((Charm.None, 1), (Tribal.SelectedCharm, Tribal.Charms.Count));
		// Space leads back to the Menu, where button 1 opens the Story.
		Run("Space", "click 1");
		Assert.Equal("Story", Program.Scene);
	}
}
