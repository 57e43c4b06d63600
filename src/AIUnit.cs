/*
 * While alive, the unit sets its area color from a mass comparison with the player, picks a new
 * direction on a staggered frame, and runs a timed boost cycle, then always hands off to the base
 * update. The boost cycle uses three values: boostUntil ends the current boost window,
 * waitForBoost is the cooldown before another window may start, and BoostTime is the fuel drained
 * while boosting. Dying adds the unit to the game manager's dead-unit queue.
 */
using UnityEngine;

public class AIUnit : Unit
{
	public AIPerception AIPerception;
	private float waitForBoost;
	private float boostUntil;
	private Vector2 m_Displacement;
	private Status status;
	private Status tempStatus;

	private void OnEnable()
	{
		BoostEnabled = false;
	}

	protected override void Update()
	{
		if (IsAlive)
		{
			if (GameManager.Instance.PlayerUnit.IsAlive)
			{
				if (GameManager.Instance.PlayerUnit.Mass > Mass)
				{
					tempStatus = Status.Small;
				}
				else
				{
					tempStatus = Status.Big;
				}
			}
			else
			{
				tempStatus = Status.None;
			}
			// The color is assigned only when the status differs from last frame's status.
			if (tempStatus != status)
			{
				status = tempStatus;
				switch (status)
				{
					case Status.Big:
						m_Area.Color = Color.red;
						break;
					case Status.Small:
						m_Area.Color = Color.green;
						break;
					case Status.None:
						m_Area.Color = Color.gray;
						break;
				}
			}
			// This spreads direction updates over 20 frames, so a unit with Index 7 updates on
			// frames 7, 27, 47 and so on.
			if (Time.frameCount % 20 == Index % 20)
			{
				// If the player is level 3, units ranked below 18 blend in the perception
				// direction and all others wander.
				if (Rank < 15 + GameManager.Instance.PlayerUnit.Level)
				{
					m_MoveDirection = (m_MoveDirection + AIPerception.GetDirection()).normalized;
				}
				else
				{
					Steer();
				}
			}

			if (!BoostEnabled && BoostTime > 0 && Time.time < boostUntil)
			{
				BoostEnabled = true;
			}
			else if (Time.time > boostUntil && BoostEnabled)
			{
				BoostEnabled = false;
				// The cooldown of 15 to 40 seconds is set only once it has passed.
				if (waitForBoost < Time.time)
				{
					waitForBoost = Time.time + Random.Range(15f, 40f);
				}
			}
			if (BoostTime > 0)
			{
				if (!BoostEnabled && Time.time > waitForBoost)
				{
						// On the next frame the first check above sees Time.time below boostUntil
						// and switches the boost on.
						boostUntil = Time.time + Random.Range(0.6f, 1.5f);
					
				}
			}
			else
			{
				BoostEnabled = false;
			}
			if (BoostEnabled)
			{
				BoostTime -= Time.deltaTime;
			}
		}

		base.Update();
	}

	private void Steer()
	{
		Vector2 settings = Vector2.zero;
		settings += Steering.Wander(m_MoveDirection, 1f, 1f, 90f, ref m_Displacement);
		settings += Steering.RunAwayFromBorder(m_MoveDirection, this.transform.position, Values.Instance.UnitSpeed) * 0.5f;
		settings *= 0.14f;
		m_MoveDirection = (MoveDirection + settings).normalized;
	}

	public override void Die(Transform enemy)
	{
		base.Die(enemy);
		GameManager.Instance.AddToDeadUnitQueue(this);
	}

	public void OpenBoost()
	{
		// This skips the waitForBoost cooldown, but the boost still needs BoostTime above zero.
		boostUntil = Time.time + Random.Range(0.6f, 1.5f);
	}

	private enum Status
	{
		None = 0,
		Big,
		Small
	}
}
