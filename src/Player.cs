/*
 * Runs one side's input, charm hand and lane lists. Each of two instances registers itself as
 * Player1 or Player2 in Awake and binds its own keys in Start. The player picks a charm and how
 * many to spend, then a lane key spawns a minion scaled by that count. The minion joins the
 * matching lane list, which BaseMinion reads to queue and removes itself from when it dies. Health
 * drops through TakeDamage, and reaching zero or below ends the game through GameController.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Player : MonoBehaviour 
{
	public static Player Player1, Player2;

	public bool IsPlayer1;

	public Lane SelectedLane;

	public Charm SelectedCharm;

	public int SelectedCharmCount;

	KeyCode
		SelectLane1,
		SelectLane2,
		SelectLane3,

		SelectCharmGray,
		SelectCharmRed,
		SelectCharmGreen,
		SelectCharmYellow,
		SelectCharmBlue,
		SelectCharmPrism;

	public List<BaseMinion>
		LeftMinions = new List<BaseMinion>(),
		MiddleMinions = new List<BaseMinion>(),
		RightMinions = new List<BaseMinion>();
		
	private void Awake()
	{
		if (IsPlayer1)
		{
			Player1 = this;
		}
		else
		{
			Player2 = this;
		}
	}

	public List<Charm> Charms;

	Charm LastCharm;

	float LastSpawn;

	private void Start()
	{
		Charms = new List<Charm>();

		GenerateCharm(Count: 7);

		if (IsPlayer1)
		{
			SelectLane1 = KeyCode.Alpha1;
			SelectLane2 = KeyCode.Alpha2;
			SelectLane3 = KeyCode.Alpha3;

			SelectCharmGray = KeyCode.Q;
			SelectCharmRed = KeyCode.W;
			SelectCharmGreen = KeyCode.E;
			SelectCharmYellow = KeyCode.A;
			SelectCharmBlue = KeyCode.S;
			SelectCharmPrism = KeyCode.D;
		}
		else
		{
			SelectLane1 = KeyCode.Keypad1;
			SelectLane2 = KeyCode.Keypad2;
			SelectLane3 = KeyCode.Keypad3;

			SelectCharmGray = KeyCode.Keypad7;
			SelectCharmRed = KeyCode.Keypad8;
			SelectCharmGreen = KeyCode.Keypad9;
			SelectCharmYellow = KeyCode.Keypad4;
			SelectCharmBlue = KeyCode.Keypad5;
			SelectCharmPrism = KeyCode.Keypad6;
		}
	}

	public int Health;

	/// <summary>
	/// Damage is rounded before subtracting, e.g. 7.4 removes 7.
	/// </summary>
	public void TakeDamage(float Damage)
	{
		Health -= Mathf.RoundToInt(Damage);
		GameController.Instance.HealthChanged();
		if (Health <= 0)
		{
			DieMotherFucker();
		}
	}

	private void DieMotherFucker()
	{
		GameController.Instance.GameOver(IsPlayer1: IsPlayer1);
	}

	/// <summary>
	/// Adds charms until Count are added or the hand holds seven. Random.Range with int bounds
	/// excludes 7, so values are 1 to 6 and never None. A Prism is rerolled while one is already
	/// held, so the hand has at most one. Returns whether anything was added and only then redraws.
	/// </summary>
	public bool GenerateCharm(int Count = 1)
	{
		bool Added = false;

		{
			bool Done = false;
			while (!Done)
			{
				if (Charms.Count >= 7)
				{
					Done = true;
				}
				else
				{
					Charm Generated = (Charm) Random.Range(1, 7);
					while (Charms.Contains(Charm.Prism) && Generated == Charm.Prism)
					{
						Generated = (Charm) Random.Range(1, 7);
					}
					Added = true;
					Charms.Add(Generated);
					Count--;
					if (Count <= 0)
					{
						Done = true;
					}
				}
			}
		}

		if (Added)
		{
			GameController.Instance.GUIChanged();
		}
		return Added;
	}

	private void Update()
	{
		if (GameController.Instance.IsGameOver == true)
		{
			return;
		}
		if (Input.GetKeyDown(SelectLane1))
		{
			Spawn(Lane.Left);
		}
		else if (Input.GetKeyDown(SelectLane2))
		{
			Spawn(Lane.Middle);
		}
		else if (Input.GetKeyDown(SelectLane3))
		{
			Spawn(Lane.Right);
		}
		else if (Input.GetKeyDown(SelectCharmGray))
		{
			SelectCharm(Charm.Gray);
		}
		else if (Input.GetKeyDown(SelectCharmBlue))
		{
			SelectCharm(Charm.Blue);
		}
		else if (Input.GetKeyDown(SelectCharmRed))
		{
			SelectCharm(Charm.Red);
		}
		else if (Input.GetKeyDown(SelectCharmGreen))
		{
			SelectCharm(Charm.Green);
		}
		else if (Input.GetKeyDown(SelectCharmYellow))
		{
			SelectCharm(Charm.Yellow);
		}
		else if (Input.GetKeyDown(SelectCharmPrism))
		{
			SelectCharm(Charm.Prism);
		}
	}

	private void SelectCharm(Charm charm)
	{
		// Prism cannot start a selection. With nothing selected, pressing it only redraws.
		if (!((charm == Charm.Prism) && (SelectedCharm == Charm.None)))
		{
		if (Charms.Contains(charm))
		{
			// Repeating the selected charm, or adding Prism, raises the count by one up to the
			// number available. Example: hand [Red, Red, Prism], Red at 1: W gives 2, D counts 1 +
			// 2 = 3 and gives 3, and further presses stay at 3.
			if (SelectedCharm == charm || charm == Charm.Prism)
			{
				int ClickCount = Charms.Count(t => t == charm);
				if (charm == Charm.Prism)
				{
					ClickCount += Charms.Count(t => t == SelectedCharm);
				}
				if (ClickCount > SelectedCharmCount)
				{
					SelectedCharmCount++;
				}
			}
			else
			{
				SelectedCharm = charm;
				SelectedCharmCount = 1;
			}
		}
		else
		{
			// Pressing a charm that is not in the hand clears the selection.
			SelectedCharm = Charm.None;
			SelectedCharmCount = 0;
		}
			
		}
		GameController.Instance.GUIChanged();
	}

	private void Spawn(Lane lane)
	{
		if (LastSpawn < Time.time && SelectedCharm != Charm.None)
		{
			// Blue copies the prefab of the last non-Blue charm spawned, so it is refused before
			// any such spawn. Example: Blue after Red uses index 1.
			if (SelectedCharm == Charm.Blue && LastCharm == Charm.None)
			{
				return;
			}
			int CharmColorID = (int) SelectedCharm;
			if (SelectedCharm == Charm.Blue)
			{
				CharmColorID = (int) LastCharm;
			}

			CharmColorID--;
			GameObject[] Group = GameController.Instance.TribalMinions;
			if (!IsPlayer1)
			{
				Group = GameController.Instance.EmperorMinions;
			}

			Vector3 NewPosition = IsPlayer1 ? GameController.Instance.FirstPositions[ (int) lane ] : GameController.Instance.SecondPositions[ (int) lane ];

			GameObject NewCreated = Instantiate(Group[CharmColorID], NewPosition, Quaternion.identity) as GameObject;

			BaseMinion MinionScript = NewCreated.GetComponent<BaseMinion>();
			MinionScript.Lane = lane;
			MinionScript.OnExplode += Exploded;

			if (lane == Lane.Left)
			{
				LeftMinions.Add(MinionScript);
			}
			else if (lane == Lane.Middle)
			{
				MiddleMinions.Add(MinionScript);
			}
			else
			{
				RightMinions.Add(MinionScript);
			}
			MinionScript.Type = IsPlayer1 ? MinionType.Player1 : MinionType.Player2;

			// Spends one charm per count, the selected kind first, then Prism.
			MinionScript.Multiplier = SelectedCharmCount;
			while (SelectedCharmCount > 0)
			{
				int RemoveID = Charms.IndexOf(SelectedCharm);
				if (RemoveID == -1)
				{
					RemoveID = Charms.IndexOf(Charm.Prism);
				}
				Charms.RemoveAt(RemoveID);
				SelectedCharmCount--;
			}
			SelectedCharmCount = 0;
			if (SelectedCharm != Charm.Blue)
			{
				LastCharm = SelectedCharm;
			}
			SelectedCharm = Charm.None;
			LastSpawn = Time.time + GameController.Instance.SpawnTime;
			GameController.Instance.GUIChanged();
		}
	}

	/// <summary>
	/// Handler for BaseMinion.OnExplode, subscribed in Spawn.
	/// </summary>
	private void Exploded(BaseMinion minion)
	{
		if (minion.Lane == Lane.Left)
		{
			LeftMinions.Remove(minion);
		}
		else if (minion.Lane == Lane.Middle)
		{
			MiddleMinions.Remove(minion);
		}
		else
		{
			RightMinions.Remove(minion);
		}
	}
}
