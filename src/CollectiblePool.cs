/*
 * A singleton pool of collectibles. Start creates up to 500 collectibles and scatters them on the
 * field. After that, a coroutine respawns one queued collectible every 0.01 seconds, so collected
 * items reappear soon. GetCollectible creates new instances until 500 exist, and after that it
 * only recycles returned ones. Every collectible handed out goes into initializeList so that
 * FixedUpdate can move it to its stored position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectiblePool : MonoBehaviour
{
	private static CollectiblePool instance;

	public Collectible collectiblePrefab;
	private Queue<Collectible> collectibles;
	private Collectible tempCollectible;
	private Vector3 initialPos;
	private int colCount;
	private List<Collectible> initializeList;

	public static CollectiblePool Instance
	{
		get { return instance; }
	}
	private int spawnCount;
	private List<Collectible> returningTemp;
	
	private void Awake ()
	{
		// A second pool destroys its own object, so Instance keeps pointing at the first one.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Start ()
	{
		collectibles = new Queue<Collectible>();
		// This is an off-field spot where new and returned collectibles wait.
		initialPos = new Vector3(-1000f, -1000f, 0);

		returningTemp = new List<Collectible>();

		spawnCount = 500;

		initializeList = new List<Collectible>();
		// The queue is empty at this point, so each call creates a new instance until colCount
		// reaches 500.
		for (int i = 0; i < spawnCount; i++)
		{
			SpawnCollectible();
		}

		StartCoroutine(SpawnCollectibleRoutine());
	}

	private void FixedUpdate()
	{
		if (initializeList.Count > 0)
		{
			for (int i = 0; i < initializeList.Count; i++)
			{
				// Positions are applied in the physics step, after Initialize has stored initPos.
				initializeList[i].SetPosition();
			}
			initializeList.Clear();
		}
	}

	public Collectible CreateCollectible()
	{
		colCount++;
		return Instantiate(collectiblePrefab, initialPos, Quaternion.identity, transform);
	}

	public void ReturnCollectible(Collectible collectible)
	{
		// Zero scale hides the collectible, and Initialize restores its scale.
		collectible.transform.position = initialPos;
		collectible.transform.localScale = Vector3.zero;
		collectibles.Enqueue(collectible);
	}

	public Collectible GetCollectible()
	{
		if (collectibles.Count == 0 && colCount < spawnCount)
		{
			tempCollectible = CreateCollectible();
			initializeList.Add(tempCollectible);
			return tempCollectible;
		}
		else if (collectibles.Count > 0)
		{
			tempCollectible = collectibles.Dequeue();
			initializeList.Add(tempCollectible);
			return tempCollectible;
		}
		else if (collectibles.Count > 0)
		{
			tempCollectible = collectibles.Dequeue();
			initializeList.Add(tempCollectible);
			return tempCollectible;
		}
		else
		{
			// Null comes back when nothing is queued and 500 have already been created, so callers
			// must check for it.
			return null;
		}
	}

	private IEnumerator SpawnCollectibleRoutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.01f);
			if (collectibles.Count > 0)
			{
				SpawnCollectible();
			}
		}
	}

	private void SpawnCollectible()
	{
		tempCollectible = GetCollectible();
		if (tempCollectible != null)
		{
			// Random.Range with integers excludes the maximum, so mass is 1 to 4.
			tempCollectible.Initialize(UnityEngine.Random.Range(1, 5), Values.Instance.Colors[GameManager.GetRandomColorIndex()]);
		}
	}
}
