/*
 * Each GetDirection call scans a radius-4 circle around the AI unit for units and collectibles and
 * builds one movement vector from summed steering terms. It flees heavier units and hunts the
 * nearest unit that is at least 10 mass lighter. It seeks the mass-weighted centre of nearby
 * collectibles and steers back when outside the area. curTarget, trackUntil and waitforBoost
 * persist between calls, so a hunt keeps its timer across frames. aiUnit must be assigned before
 * the first call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPerception : MonoBehaviour
{
	/// <summary>
	/// Reused buffers filled on each scan; OnEnable also clears them so a re-enabled component
	/// keeps no stale entries.
	/// </summary>
	private List<Unit> enemies;
	private List<Collectible> collectibles;
	private Vector2 displacement;
	private Unit curTarget;
	private Unit nextTarget;
	private Collider2D[] cols = new Collider2D[0];
	public AIUnit aiUnit;
	private float trackUntil;
	private float waitforBoost;

	private void Awake ()
	{
		enemies = new List<Unit>();
		collectibles = new List<Collectible>();
	}

	private void OnEnable ()
	{
		enemies.Clear();
		collectibles.Clear();
		curTarget = null;
		nextTarget = null;
	}

	public Vector2 GetDirection ()
	{
		// The layer mask sets one bit per layer, so only Unit and Collectible colliders are
		// returned.
		cols = Physics2D.OverlapCircleAll(aiUnit.transform.position, 4f, (1 << GameLayers.Unit.Value) | (1 << GameLayers.Collectible.Value), 0f, 0f);
		if (cols != null)
		{
			enemies.Clear();
			collectibles.Clear();
			for (int j = 0; j < cols.Length; j++)
			{
				if (cols[j].gameObject.layer == GameLayers.Unit.Value)
				{
					enemies.Add(cols[j].GetComponent<Unit>());
				}
				else if (cols[j].gameObject.layer == GameLayers.Collectible.Value)
				{
					collectibles.Add(cols[j].GetComponent<Collectible>());
				}
			}
		}

		Vector2 dir = Vector2.zero;
		bool isSomeone = false;
		bool isHunt = false;
		bool isTest = false;
		if (!isTest)
		{
			nextTarget = null;
			for (int i = 0; i < enemies.Count; i++)
			{
				// The scan can include the AI's own unit, which is skipped by matching Index.
				if (enemies[i].Index == aiUnit.Index)
				{
					continue;
				}
				if (enemies[i].Mass > aiUnit.Mass)
				{
					dir += Steering.Flee(aiUnit.MoveDirection, enemies[i].Position, aiUnit.Position, aiUnit.Speed) * 1.2f;
					isSomeone = true;
				}
				else if (enemies[i].Mass + 10 <= aiUnit.Mass)
				{
					isHunt = true;
					if (nextTarget != null)
					{
						if (GetDistance(aiUnit.Position, enemies[i].Position) < GetDistance(aiUnit.Position, nextTarget.Position))
						{
							nextTarget = enemies[i];
						}
					}
					else
					{
						nextTarget = enemies[i];
					}
				}
			}
		}
		else
		{
			isHunt = true;
			nextTarget = GameManager.Instance.PlayerUnit;
		}

		if (isHunt)
		{
			// A new target restarts the timers: trackTime 10 at time 100 gives trackUntil 110 and
			// boost after 105. After trackUntil the same target only gets Wander until a different
			// one is picked.
			if (curTarget != nextTarget)
			{
				curTarget = nextTarget;
				float trackTime = Random.Range(7f, 15f);
				trackUntil = Time.time + trackTime;
				waitforBoost = trackTime / 2 + Time.time;
				dir += Steering.Seek(aiUnit.MoveDirection, curTarget.Position, aiUnit.Position, aiUnit.Speed);
			}
			else if (Time.time < trackUntil)
			{
				dir += Steering.Seek(aiUnit.MoveDirection, curTarget.Position, aiUnit.Position, aiUnit.Speed);
				if (!aiUnit.BoostEnabled && Time.time > waitforBoost)
				{
					aiUnit.OpenBoost();
				}
			}
			else
			{
				dir += Steering.Wander(aiUnit.MoveDirection, 1f, 1f, 90f, ref displacement);
			}
		}
		else
		{
			curTarget = null;
			nextTarget = null;
		}

		// Collectibles are only sought when no heavier unit is near and more than two are in
		// range. Those beyond 1.5 are pruned, decrementing i so the shifted element is not
		// skipped.
		if (!isSomeone && collectibles.Count > 2)
		{
			Vector2 colsAvg = Vector2.zero;
			float totalMass = 0;
			
			for (int i = 0; i < collectibles.Count; i++)
			{
				float dist = GetDistance(collectibles[i].Position, aiUnit.Position);
				
				if (dist > 1.5f)
				{
					collectibles.RemoveAt(i);
					i--;
					continue;
				}
				
				// Mass-weighted centroid: mass 1 at (0,0) and mass 3 at (4,0) give (3,0).
				colsAvg += collectibles[i].Mass * collectibles[i].Position;
				totalMass += collectibles[i].Mass;
			}
			
			
			if (collectibles.Count > 0)
			{
				isHunt = true;
				colsAvg /= totalMass;
				dir += Steering.Seek(aiUnit.MoveDirection, colsAvg, aiUnit.Position, aiUnit.Speed);
			}
		}
		if (aiUnit.AmIOutsideofArea())
		{
			dir += Steering.RunAwayFromBorder(aiUnit.MoveDirection, aiUnit.Position, aiUnit.Speed) * 0.5f;
		}

		// All summed terms are scaled down by the same factor before being returned.
		return dir * 0.15f;
	}

	/// <summary>
	/// Vector2.Distance takes Vector2 arguments, so z is dropped and distance is measured in the
	/// plane.
	/// </summary>
	private float GetDistance (Vector3 p1, Vector3 p2)
	{
		return Vector2.Distance(p1, p2);
	}
}
