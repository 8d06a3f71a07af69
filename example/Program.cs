// The host's part: builds the scenes "Menu", "Story" and "Game" as their scene files would, with
// blank placeholder art, and runs frames from typed lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Name of the scene last passed to Load; tests read it to see where a click or key led.
	/// </summary>
	public static string Scene;

	/// <summary>
	/// A name missing here makes Load throw KeyNotFoundException after Scene already holds that
	/// name but before the old scene is cleared.
	/// </summary>
	static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
	{
		["Menu"] = Menu,
		["Story"] = Story,
		["Game"] = Game
	};

	static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "Menu");
		string Line;
		// Quitting is tested before each read, so a quit asked for by the previous line ends the
		// loop without waiting for more input; the end of input ends it too.
		while (!Application.Quitting && (Line = Console.ReadLine()) != null)
		{
			Run(Line);
		}
	}

	public static void Load(string name)
	{
		Scene = name;
		// Engine.Load clears the old objects and any pending LevelToLoad and Quitting, runs the
		// builder, then wakes everything the builder made.
		Engine.Load(Scenes[name]);
	}

	/// <summary>
	/// Key names make one frame with those keys pressed; "wait S" runs S seconds of frames, "click N"
	/// presses the menu's button N, "show" prints the screen. A scene asked for is loaded afterwards.
	/// </summary>
	public static void Run(string line)
	{
		// An empty or all-space line gives no words, so Verb is null and the last branch runs one
		// frame with no key pressed.
		string[] Words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string Verb = Words.FirstOrDefault();
		if (Verb == "wait")
		{
			// The frame count is the seconds divided by deltaTime, rounded half to even: "wait 1"
			// runs 32 frames, and "wait 0.1" gives 3.2 and runs 3.
			for (int i = (int) Math.Round(float.Parse(Words[1], CultureInfo.InvariantCulture) / Time.deltaTime); i > 0; i--)
			{
				Engine.Frame();
			}
		}
		else if (Verb == "click")
		{
			UnityEngine.Object.FindObjectOfType<Clicker>().Click(int.Parse(Words[1]));
		}
		else if (Verb == "show")
		{
			Engine.Show();
		}
		else
		{
			// Each word must be a KeyCode name spelled exactly, or Enum.Parse throws; "W Keypad7"
			// presses both keys in the same frame.
			Engine.Frame(Words.Select(Enum.Parse<KeyCode>).ToArray());
		}
		// A requested scene loads only after the whole line, so a "wait" keeps running frames in
		// the old scene until it ends.
		if (Application.LevelToLoad != null)
		{
			Load(Application.LevelToLoad);
		}
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static Sprite[] Sprites(params string[] names)
	{
		return names.Select(n => new Sprite { name = n }).ToArray();
	}

	static void Menu()
	{
		Clicker Clicker = Add<Clicker>("Menu");
		Clicker.ClickSound = Add<AudioSource>("ClickSound");
		Clicker.IntroLoop = Add<AudioSource>("IntroLoop");
	}

	static void Story()
	{
		MistirTuut Story = Add<MistirTuut>("Story");
		Story.Image = Add<Image>("Image");
		Story.Sprites = Sprites("Story1", "Story2", "Story3");
	}

	/// <summary>
	/// Enum.GetNames lists names in value order, so dropping the first leaves Colours[i] naming the
	/// charm of value i + 1, the offset the tests use to index CharmSprites.
	/// </summary>
	static readonly string[] Colours = Enum.GetNames<Charm>().Skip(1).ToArray();

	/// <summary>
	/// Speed, Damage and Health of each colour, Gray to Prism.
	/// </summary>
	static readonly int[,] Stats = { { 2, 10, 20 }, { 2, 8, 10 }, { 3, 5, 12 }, { 4, 3, 8 }, { 2, 6, 16 }, { 2, 10, 20 } };

	static GameObject[] Minions(string side)
	{
		// Each prefab, such as "TribalRed", stays out of play; its Instantiate copies are named
		// "TribalRed(Clone)" and start with this row's stats.
		return Colours.Select((colour, i) =>
		{
			GameObject Prefab = Engine.Prefab(side + colour);
			Prefab.tag = "Minion";
			Prefab.AddComponent<CapsuleCollider>();
			BaseMinion Minion = Prefab.AddComponent<BaseMinion>();
			Minion.Speed = Stats[i, 0];
			Minion.Damage = Stats[i, 1];
			Minion.Health = Stats[i, 2];
			// As a child of the prefab, the particle is cloned along with it, and Copy points each
			// copy's FightParticle at that copy's own child.
			Minion.FightParticle = new GameObject("FightParticle");
			Minion.FightParticle.SetActive(false);
			Minion.FightParticle.transform.parent = Prefab.transform;
			return Prefab;
		}).ToArray();
	}

	static Image[] Images(string name, string sprite = null)
	{
		// Seven images, named name0 to name6, each with its own Sprite when a sprite name is
		// given.
		return Enumerable.Range(0, 7).Select(i =>
		{
			Image Image = Add<Image>(name + i);
			Image.sprite = sprite == null ? null : new Sprite { name = sprite };
			return Image;
		}).ToArray();
	}

	static GameObject Hidden(string name)
	{
		GameObject Hidden = new GameObject(name);
		Hidden.SetActive(false);
		return Hidden;
	}

	static void Game()
	{
		// The layer settings: a collider moved to layer 8 no longer touches the minions' layer.
		Physics.IgnoreLayerCollision(0, 8);
		GameController Game = Add<GameController>("GameController");
		// Three lanes at z = 3, 0 and -3, with the two sides' starting points twenty units apart
		// on x.
		Game.FirstPositions = new[] { new Vector3(10, 0, 3), new Vector3(10, 0, 0), new Vector3(10, 0, -3) };
		Game.SecondPositions = new[] { new Vector3(-10, 0, 3), new Vector3(-10, 0, 0), new Vector3(-10, 0, -3) };
		Game.FightSpeed = 1;
		Game.GenerateTime = 5;
		Game.SpawnTime = 1;
		Game.Multiplier = 1.5f;
		Game.SpeedMultiplier = 1;
		Game.MaxHealth = 50;
		Game.TribalMinions = Minions("Tribal");
		Game.EmperorMinions = Minions("Emperor");
		Game.SpawnParticle = Engine.Prefab("SpawnParticle");
		Game.DeathParticle = Engine.Prefab("DeathParticle");
		Game.TribalInventory = Images("TribalInventory");
		Game.EmperorInventory = Images("EmperorInventory");
		Game.TribalLetters = Images("TribalLetter");
		Game.EmperorLetters = Images("EmperorLetter");
		Game.TribalLights = Images("TribalLight", "Light");
		Game.EmperorLights = Images("EmperorLight", "Light");
		Game.CharmSprites = Sprites(Colours);
		Game.TribalLetterSprites = Sprites("Q", "W", "E", "A", "S", "D");
		Game.EmperorLetterSprites = Sprites("7", "8", "9", "4", "5", "6");
		Game.TribalSlider = Add<Slider>("TribalSlider");
		Game.EmperorSlider = Add<Slider>("EmperorSlider");
		Game.TribalText = Add<Text>("TribalText");
		Game.EmperorText = Add<Text>("EmperorText");
		Game.GemSpawnSound = Add<AudioSource>("GemSpawnSound");
		Game.GameLoopSound = Add<AudioSource>("GameLoopSound");
		Game.TribalWinSound = Add<AudioSource>("TribalWinSound");
		Game.EmperorWinSound = Add<AudioSource>("EmperorWinSound");
		Game.SummonSound = Add<AudioSource>("SummonSound");
		Game.DeathSound = Add<AudioSource>("DeathSound");
		Game.FightSounds = new[] { Add<AudioSource>("FightSound1"), Add<AudioSource>("FightSound2") };
		Game.TribalWinsObject = Hidden("TribalWins");
		Game.EmperorWinsObject = Hidden("EmperorWins");
		Add<Player>("Tribal").IsPlayer1 = true;
		Add<Player>("Emperor");
		Game.GameLoopSound.Play();
	}
}
