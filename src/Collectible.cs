/*
 * A pooled pickup that the pool reuses. Initialize or InitializeWithMove sets its mass, color and
 * scale and stores a target position in initPos. The pool applies that position later through
 * SetPosition. Finalize marks the pickup dead, puts its body to sleep and pulls it toward the
 * collecting unit for about 0.1 seconds, then hands it back to the pool.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D), typeof(SpriteRenderer))]
public class Collectible : MonoBehaviour
{
	[SerializeField] private Collider2D cCollider;
	[SerializeField] private SpriteRenderer cSprite;
	[SerializeField] private Rigidbody2D cRigidbody;
	private WaitForEndOfFrame wfef;
	private Color color;
	private Vector3 initialScale;
	private Vector3 initPos;
	private bool isAlive;
	private int mass;
	private Vector3 one = Vector3.one;

	public Rigidbody2D CRigidbody
	{
		get { return cRigidbody; }
	}
	public Vector2 Velocity
	{
		get { return cRigidbody.velocity; }
		set { cRigidbody.velocity = value; }
	}
	public Vector2 Position
	{
		get { return transform.position; }
	}
	public Color Color
	{
		get { return color; }
	}
	public bool IsAlive
	{
		get { return isAlive; }
	}
	public int Mass
	{
		get { return mass; }
	}

	public SpriteRenderer CSprite
	{
		get { return cSprite; }
		set { cSprite = value; }
	}

	public virtual void Awake()
	{
		// The base scale is half size, and the initializers add to it.
		initialScale = one / 2f;
		wfef = new WaitForEndOfFrame();
	}

	public virtual void Initialize(int mass, Color color)
	{
		isAlive = true;
		cSprite.color = this.color = color;
		this.mass = mass;
		// A mass of 3 gives a scale of 0.5 + 0.3 = 0.8 on each axis.
		transform.localScale = initialScale + (one * mass / 10);
		initPos = GameManager.GetRandomPosition(1f);
		EnablePhysics();
	}

	public void SetPosition()
	{
		cRigidbody.transform.localPosition = initPos;
	}

	public virtual void InitializeWithMove(int size, int mass, Color color, Vector3 start, Vector2 force)
	{
		isAlive = true;
		cSprite.color = this.color = color;
		this.mass = mass;
		// Here the scale comes from size rather than mass, so size 2 gives 0.9.
		transform.localScale = initialScale + (one * size * 0.2f);
		initPos = start;
		// The velocity is cleared so the force acts from rest and not on leftover motion.
		cRigidbody.velocity = Vector2.zero;
		EnablePhysics();
		cRigidbody.AddForce(force);
	}

	public virtual void Finalize(Transform unit)
	{
		isAlive = false;
		DisablePhysics();
		StartCoroutine(MoveThrough(unit));
	}

	public void EnablePhysics()
	{
		cRigidbody.WakeUp();
	}

	public void DisablePhysics()
	{
		cRigidbody.Sleep();
	}

	private IEnumerator MoveThrough(Transform unit)
	{
		float time = 0.1f;

		// The wait comes before the move, so each step runs at end of frame at boosted unit speed
		// until the 0.1 seconds run out.
		while (time > 0)
		{
			time -= Time.deltaTime;
			yield return wfef;
			transform.position = Vector2.MoveTowards(transform.position, unit.position, Time.deltaTime * Values.Instance.UnitBoostedSpeed);
		}

		// The pool parks the pickup off the field at zero scale and queues it for reuse.
		CollectiblePool.Instance.ReturnCollectible(this);
		yield break;
	}
}
