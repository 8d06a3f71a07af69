/*
 * Runs one lane minion: placement and stat scaling at spawn, walking in its owner's lane queue,
 * fighting enemies it bumps into, and exploding on the far end. Each frame Step dispatches on
 * State: Moving calls Move, Fighting calls Fight, and Died does nothing. Move reads the owner's
 * per-lane list in Player, so list order decides who leads. Death removes the minion from that
 * list directly, while an explosion raises OnExplode so the owning Player removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseMinion : MonoBehaviour 
{
	/// <summary>
	/// Raised just before the minion is destroyed at the enemy end; Player.Spawn hooks it to drop
	/// the minion from its lane list.
	/// </summary>
	public delegate void OnExplodeDelegate(BaseMinion minion);
	
	public float Speed;
	public int Damage, Health, Multiplier;

	public MinionType Type;
	
	public Lane Lane;

	public MinionState State;

	public event OnExplodeDelegate OnExplode;

	private void Update()
	{
		if (GameController.Instance.IsGameOver == false)
		{
			Step();
		}
	}

	private void Start () 
	{
		Create();
	}

	/// <summary>
	/// Time before which no new hit is dealt. It starts at 0, so the first hit in a fight lands at
	/// once.
	/// </summary>
	float lastFight;

	BaseMinion targetEnemy;

	private void OnCollisionEnter(Collision collision)
	{
		Transform other = collision.transform;
		if (other.CompareTag("Minion"))
		{
			BaseMinion OtherMinion = collision.gameObject.GetComponent<BaseMinion>();
			// Only a minion of the other side starts a fight. It halts in place until the enemy
			// leaves contact.
			if (OtherMinion.Type != Type)
			{
				Speed = 0;
				State = MinionState.Fighting;
				targetEnemy = OtherMinion;
				FightParticle.SetActive(true);
				GameController.Instance.OnFight();
			}
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		Transform other = collision.transform;
		// Only an enemy leaving ends the fight; an ally that touched and left does not.
		if (other.CompareTag("Minion") && collision.gameObject.GetComponent<BaseMinion>().Type != Type)
		{
			// A dead minion keeps its Died state so Step stays idle, but its fight effect is still
			// switched off.
			if (State != MinionState.Died)
			{
				State = MinionState.Moving;
				Speed = maxSpeed;
				targetEnemy = null;
			}
				FightParticle.SetActive(false);
		}
	}

	public GameObject FightParticle;

	Collider myCollider;

	int maxHealth;
    /// <summary>
    /// The scaled speed from Create, restored when a fight ends.
    /// </summary>
    float maxSpeed;

	/// <summary>
	/// Runs from Start, so Type, Lane and Multiplier set by Player.Spawn right after Instantiate
	/// are already in place. Example: Health 10, Multiplier 3, global Multiplier 1.5 gives 45.
	/// </summary>
	public virtual void Create()
	{
		myCollider = this.GetComponent<CapsuleCollider>();
		if (Type == MinionType.Player1)
		{
			transform.position = GameController.Instance.FirstPositions[ (int) Lane ];
		}
		else
		{
			transform.position = GameController.Instance.SecondPositions[ (int) Lane ];
		}
		Health = Mathf.RoundToInt(Health * Multiplier * GameController.Instance.Multiplier);
		Damage = Mathf.RoundToInt(Damage * Multiplier * GameController.Instance.Multiplier);
		Speed = Speed * Multiplier * GameController.Instance.SpeedMultiplier;
		maxHealth = Health;
		maxSpeed = Speed;
		GameObject Particle = Instantiate(GameController.Instance.SpawnParticle, transform.position, Quaternion.identity) as GameObject;
		Destroy(Particle, 3);
		GameController.Instance.OnSummon();
	}

	public virtual void Step()
	{
		switch (State)
		{
			case MinionState.Moving:
			Move();
			break;

			case MinionState.Fighting:
			Fight();
			break;
		}
	}

	/// <summary>
	/// Deals at most one hit per FightSpeed seconds.
	/// </summary>
	private void Fight()
	{
		if (lastFight < Time.time)
		{
			lastFight = Time.time + GameController.Instance.FightSpeed;
			DoDamage();
		}
	}

	private void DoDamage()
	{
		if (targetEnemy != null)
		{
			targetEnemy.TakeDamage(Damage);
		}
	}

	/// <summary>
	/// At zero or below, the minion leaves its owner's lane list so the next one in line becomes
	/// the leader. It is then destroyed 0.1 s later.
	/// </summary>
	private void TakeDamage(int Damage)
	{
		Health -= Damage;
		if (Health <= 0)
		{
			State = MinionState.Died;
			List<BaseMinion> Minions;
			if (Type == MinionType.Player1)
			{
				if (Lane == Lane.Left)
				{
					Minions = Player.Player1.LeftMinions;
				}
				else if (Lane == Lane.Middle)
				{
					Minions = Player.Player1.MiddleMinions;
				}
				else
				{
					Minions = Player.Player1.RightMinions;
				}
			}
			else
			{
				if (Lane == Lane.Left)
				{
					Minions = Player.Player2.LeftMinions;
				}
				else if (Lane == Lane.Middle)
				{
					Minions = Player.Player2.MiddleMinions;
				}
				else
				{
					Minions = Player.Player2.RightMinions;
				}
			}
			Minions.Remove(this);
			myCollider.gameObject.layer = 8;
			Destroy(this.gameObject, 0.1f);
		}
	}

	public void Move()
	{
		Vector3 Target = this.transform.position;
		List<BaseMinion> Minions;
		if (Type == MinionType.Player1)
		{
			if (Lane == Lane.Left)
			{
				Minions = Player.Player1.LeftMinions;
			}
			else if (Lane == Lane.Middle)
			{
				Minions = Player.Player1.MiddleMinions;
			}
			else
			{
				Minions = Player.Player1.RightMinions;
			}
		}
		else
		{
			if (Lane == Lane.Left)
			{
				Minions = Player.Player2.LeftMinions;
			}
			else if (Lane == Lane.Middle)
			{
				Minions = Player.Player2.MiddleMinions;
			}
			else
			{
				Minions = Player.Player2.RightMinions;
			}
		}

		// An empty list or a minion missing from it leaves Target at its own position, so it stays
		// put.
		if (Minions.Count > 0)
		{
			// The leader heads for the opposite side's spawn point in its lane and explodes once
			// within 0.3 units.
			if (Minions[0] == this)
			{
				if (Type == MinionType.Player1)
				{
					Target = GameController.Instance.SecondPositions[ (int) Lane ];
				}
				else
				{
					Target = GameController.Instance.FirstPositions[ (int) Lane ];
				}
				
				if (Vector3.Distance(Target, transform.position) < 0.3f)
				{
					Explode();
				}
			}
			else
			{
				int MyIndex = Minions.IndexOf(this);
				if (MyIndex != -1)
				{
					// Others follow the minion one place ahead, offset 2 units on x (+2 for
					// Player1, -2 for Player2) so they do not overlap it.
					MyIndex--;
					Target = Minions[MyIndex].transform.position - new Vector3(Type == MinionType.Player1 ? -2 : 2, 0, 0);
				}
			}
		}
		transform.position = Vector3.MoveTowards(transform.position, Target, Speed * Time.deltaTime);
	}

	private void Explode()
	{
		// Damage scales with remaining health. The float cast avoids integer division. Example:
		// Health 30 of 60 with Damage 20 deals 10.
		float finalDamage = ((float) Health / maxHealth) * Damage;

		if (Type == MinionType.Player1)
		{
			Player.Player2.TakeDamage(finalDamage);
		}
		else
		{
			Player.Player1.TakeDamage(finalDamage);
		}
		if (OnExplode != null)
		{
			OnExplode(this);
		}
		GameController.Instance.OnDeath(transform.position);
		Destroy(this.gameObject);
	}
}

public enum MinionType : int
{
	Player1 = 0,
	Player2 = 1
}

public enum MinionState : int
{
	Moving = 0,
	Fighting = 1,
	Died = 2
}

/// <summary>
/// Cast to int, it indexes FirstPositions and SecondPositions, so those arrays need three entries.
/// </summary>
public enum Lane : int
{
	Left = 0,
	Middle = 1,
	Right = 2
}
