/*
 * Holds the match settings and the shared Instance that minions and players call into. Update
 * gives each player a charm every GenerateTime seconds until IsGameOver is set, then waits for
 * Space to return to the menu. Players call GUIChanged and HealthChanged after their state
 * changes, and these redraw each side's seven charm slots, selection lights and health bar.
 * GameOver, OnSummon, OnDeath and OnFight play the sounds and effects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour 
{
	public Vector3[] FirstPositions, SecondPositions;
	public float FightSpeed;

	public GameObject[] TribalMinions, EmperorMinions;
	public float GenerateTime, SpawnTime, Multiplier, SpeedMultiplier;
	public int MaxHealth;
	float LastGenerate;
	public GameObject SpawnParticle, DeathParticle;
	
	/// <summary>
	/// Set in Awake, which runs before any Start, so other components can use it from their own
	/// Start.
	/// </summary>
	public static GameController Instance { set; get; }

	public Image[] TribalInventory, EmperorInventory, TribalLetters, EmperorLetters, TribalLights, EmperorLights;
	public Sprite[] CharmSprites, TribalLetterSprites, EmperorLetterSprites;
	
	public Slider TribalSlider, EmperorSlider;
	public Text TribalText, EmperorText;
	
	public void GUIChanged()
	{
		DrawGUI(Player.Player1, TribalInventory, TribalLetters, TribalLetterSprites, TribalLights);
		DrawGUI(Player.Player2, EmperorInventory, EmperorLetters, EmperorLetterSprites, EmperorLights);
	}

	/// <summary>
	/// Draws seven inventory slots. SpriteID is the charm value minus one because None has no
	/// sprite.
	/// </summary>
	public void DrawGUI(Player Player, Image[] Inventory, Image[] Letters, Sprite[] LetterSprites, Image[] Lights)
	{
		for (int i = 0; i < Player.Charms.Count; i++)
		{
			Inventory[i].enabled = true;
			int SpriteID = ((int) Player.Charms[i]) - 1;
			Inventory[i].sprite = CharmSprites[SpriteID];

			Letters[i].enabled = true;
			Letters[i].sprite = LetterSprites[SpriteID];
		}

		for (int i = Player.Charms.Count; i < 7; i++)
		{
			Inventory[i].enabled = false;
			Letters[i].enabled = false;
		}

		for (int i = 0; i < 7; i++)
		{
			Lights[i].enabled = false;
		}

		Charm SelectedCharm = Player.SelectedCharm;
		int SelectedCount = Player.SelectedCharmCount;
		int SelectedCountID = 0;

		// Lights up to SelectedCount matching charms first. The next loop spends any remaining
		// count on Prism slots. Example: hand [Red, Prism, Red], Red selected with count 3, lights
		// slots 0 and 2, then slot 1.
		for (int i = 0; i < Player.Charms.Count; i++)
		{
			if (SelectedCharm == Player.Charms[i])
			{
				if (SelectedCountID >= SelectedCount)
				{
					break;
				}
				SelectedCountID++;
				Lights[i].enabled = true;
			}
		}

		for (int i = 0; i < Player.Charms.Count; i++)
		{
			if (Player.Charms[i] == Charm.Prism)
			{
				if (SelectedCountID >= SelectedCount)
				{
					break;
				}
				SelectedCountID++;
				Lights[i].enabled = true;
			}
		}
	}

	[Header("Sesler")]
	public AudioSource GemSpawnSound, GameLoopSound, TribalWinSound, EmperorWinSound, SummonSound, DeathSound;

	public AudioSource[] FightSounds;

	public GameObject TribalWinsObject, EmperorWinsObject;

	void Awake()
	{
		Instance = this;
		TribalSlider.maxValue = MaxHealth;
		EmperorSlider.maxValue = MaxHealth;
	}

	private void Start()
	{
		// Health is reset here instead of in Player, so MaxHealth is the single starting value.
		Player.Player1.Health = GameController.Instance.MaxHealth;
		Player.Player2.Health = GameController.Instance.MaxHealth;
		HealthChanged();
	}

	public bool IsGameOver;

	private void Update()
	{
		if (IsGameOver == false)
		{
			if (LastGenerate < Time.time)
			{
				// Both calls run even if the first adds a charm. A full hand adds nothing, and the
				// sound plays only if a charm was added.
				bool Player1Added = Player.Player1.GenerateCharm();
				bool Player2Added = Player.Player2.GenerateCharm();
				if (Player1Added || Player2Added)
				{
					GemSpawnSound.Play();
				}
				LastGenerate = Time.time + GameController.Instance.GenerateTime;
			}
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Application.LoadLevel("Menu");
			}
		}
	}

	public void HealthChanged()
	{
		TribalSlider.value = Player.Player1.Health;
		EmperorSlider.value = Player.Player2.Health;
		// Example: health 75 with maxValue 100 shows "% 75".
		float tribalValue = TribalSlider.value / TribalSlider.maxValue;
		float emperorValue = EmperorSlider.value / EmperorSlider.maxValue;
		TribalText.text = "% " + Mathf.RoundToInt(tribalValue * 100);
		EmperorText.text = "% " + Mathf.RoundToInt(emperorValue * 100);
	}

	/// <summary>
	/// The flag names the player who lost, so true shows the Emperor win.
	/// </summary>
	public void GameOver(bool IsPlayer1)
	{
		if (IsPlayer1)
		{
			GameLoopSound.Stop();
			EmperorWinSound.Play();
			EmperorWinsObject.SetActive(true);
		}
		else
		{
			GameLoopSound.Stop();
			TribalWinSound.Play();
			TribalWinsObject.SetActive(true);
		}
		IsGameOver = true;
	}

	
	public void OnSummon()
	{
		SummonSound.Play();
	}

	public void OnDeath(Vector3 position)
	{
		DeathSound.Play();
		GameObject Particle = Instantiate(DeathParticle, position, Quaternion.identity) as GameObject;
		Destroy(Particle, 3);
	}
	public void OnFight()
	{
		FightSounds[Random.Range(0, FightSounds.Length)].Play();
	}
}
