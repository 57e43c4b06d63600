/*
 * A single camera follows a target on the axes enabled by the follow flags, keeping the given
 * offset. It eases its orthographic size toward TargetSize over about 20 frames, and ZoomOut and
 * ResetSize change that goal. It also builds screen-aligned bounds for visibility and LOD tests.
 * OrthographicBounds must run before the one-argument IsInsideOfCamera2D, while the LOD tests
 * rebuild their own bounds on each call.
 */
using UnityEngine;

public class FollowingCamera : MonoBehaviour
{
	public GameObject player;
	private Transform target;
	private WaitForEndOfFrame wfef;
	private float targetSize;
	private float step;
	public Vector3 offset;
	public bool follow_x = false,
		follow_y = false,
		follow_z = false;
	private Camera cam;
    [HideInInspector] public Bounds camBound;
    [HideInInspector] public Bounds lodBound;
    [HideInInspector] public Bounds lod0Bound;


	/// <summary>
	/// The first instance to wake keeps the static reference; any later one destroys its
	/// GameObject.
	/// </summary>
	public static FollowingCamera instance = null;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		cam = GetComponent<Camera>();
	}

	/// <summary>
	/// The setter fixes step at a twentieth of the current gap, so MoveTowards arrives in 20
	/// Updates: easing from 5 to 8 gives step 0.15.
	/// </summary>
	private float TargetSize
	{
		get { return targetSize; }
		set
		{
			targetSize = value;
			step = Mathf.Abs((cam.orthographicSize - targetSize) / 20f);
		}
	}

	private void Start()
	{
		// Requires player to be assigned before Start; Values.Instance must also exist here.
		target = player.transform;
		wfef = new WaitForEndOfFrame();
		TargetSize = Values.Instance.InitialCameraSize;
	}

	private void Update()
	{
		if (target != null)
		{
			// Axes whose follow flag is false keep the camera's current coordinate.
			if (target.position + offset != transform.position)
			{
				Vector3 temp = transform.position;

				if (follow_x)
				{
					temp.x = target.position.x + offset.x;
				}
				if (follow_y)
				{
					temp.y = target.position.y + offset.y;
				}
				if (follow_z)
				{
					temp.z = target.position.z + offset.z;
				}

				transform.position = temp;
			}
			// Zoom easing, like following, only runs while a target is set.
			if (cam.orthographicSize != TargetSize)
			{
				cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, TargetSize, step);
			}
		}
	}

	public Vector3 GetPositionAt2D()
	{
		Vector3 pos = transform.position;
		pos.z = 0;
		return pos;
	}

    /// <summary>
    /// Write orthographic bound values to camBound variable
    /// </summary>
    public void OrthographicBounds()
    {
        // Bounds are centred on the camera, 2×orthographicSize tall and that times the aspect
        // wide: size 5 at 16:9 gives 10 by about 17.8.
        float screenAspect = ((float)Screen.width / Screen.height);
        float cameraHeight = cam.orthographicSize * 2;
        camBound = new Bounds(cam.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    /// <summary>
    /// Check if position is inside of camera
    /// Warning: call OrthographicBounds() before call
    /// </summary>
    /// <param name="pos">Target Position</param>
    public bool IsInsideOfCamera2D(Vector3 pos)
    {
        // Points exactly on an edge count as inside; only x and y are compared.
        return !(pos.x > camBound.max.x ||
                 pos.x < camBound.min.x ||
                 pos.y > camBound.max.y ||
                 pos.y < camBound.min.y);
    }

    /// <summary>
    /// Check if position is inside of camera
    /// </summary>
    public bool IsInsideOfCamera2D(Vector3 pos, Vector3 camPos)
    {
        float screenAspect = ((float)Screen.width / Screen.height);
        // Uses 3×orthographicSize, a region 1.5 times the visible height around camPos, built
        // fresh without touching camBound.
        float cameraHeight = cam.orthographicSize * 3;
        Bounds tempBound = new Bounds(camPos, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return !(pos.x > tempBound.max.x ||
                 pos.x < tempBound.min.x ||
                 pos.y > tempBound.max.y ||
                 pos.y < tempBound.min.y);
    }

    /// <summary>
    /// Write orthographic bound (LOD) values to lodbound variable
    /// </summary>
    public void OrthographicBoundsLOD()
    {
        float screenAspect = ((float)Screen.width / Screen.height);
        // The visible-area height is scaled by LodDistance to widen or shrink the LOD region.
        float cameraHeight = cam.orthographicSize * 2 * Values.Instance.LodDistance;
        lodBound = new Bounds(cam.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    /// <summary>
    /// Check if position is inside of camera LOD region
    /// </summary>
    /// <param name="pos">Target Position</param>
    public bool IsInsideOfLOD(Vector3 pos)
    {
        // Rebuilds lodBound each call, so no prior setup is needed; this also updates the
        // rectangle the gizmo draws.
        OrthographicBoundsLOD();
        return !(pos.x > lodBound.max.x ||
                 pos.x < lodBound.min.x ||
                 pos.y > lodBound.max.y ||
                 pos.y < lodBound.min.y);
    }

    /// <summary>
    /// Write orthographic bound (LOD0) values to lod0bound variable
    /// </summary>
    public void OrthographicBoundsLOD0()
    {
        float screenAspect = ((float)Screen.width / Screen.height);
        float cameraHeight = cam.orthographicSize * 2;
        // Same size as the visible area, so LOD0 matches what the camera shows.
        lod0Bound = new Bounds(cam.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    /// <summary>
    /// Check if position is inside of camera LOD0 region
    /// </summary>
    /// <param name="pos">Target Position</param>
    public bool IsInsideOfLOD0(Vector3 pos)
    {
        OrthographicBoundsLOD0();
        return !(pos.x > lod0Bound.max.x ||
                 pos.x < lod0Bound.min.x ||
                 pos.y > lod0Bound.max.y ||
                 pos.y < lod0Bound.min.y);
    }

	public void SetTarget(GameObject player)
	{
		// Both fields are updated so the follow target and the player reference stay the same
		// object.
		target = player.transform;
		this.player = player;
	}
	
	
	public void ZoomOut(int level)
	{
		// Linear zoom: with initial size 5 and factor 2, level 3 aims for 11.
		TargetSize = Values.Instance.InitialCameraSize + level * Values.Instance.CameraZoomFactor;
	}

	public void ResetSize()
	{
		TargetSize = Values.Instance.InitialCameraSize;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		// Draws the last computed lodBound around the camera's current position at z 1; it has
		// zero size until an LOD test has run.
		float xRadius = lodBound.size.x * 0.5f;
		float yRadius = lodBound.size.y * 0.5f;
		Vector3 pos1 = new Vector3(this.transform.position.x - xRadius, this.transform.position.y + yRadius, 1f);
		Vector3 pos2 = new Vector3(this.transform.position.x + xRadius, this.transform.position.y + yRadius, 1f);
		Vector3 pos3 = new Vector3(this.transform.position.x - xRadius, this.transform.position.y - yRadius, 1f);
		Vector3 pos4 = new Vector3(this.transform.position.x + xRadius, this.transform.position.y - yRadius, 1f);
		
		Gizmos.DrawLine(pos1, pos2);
		Gizmos.DrawLine(pos2, pos4);
		Gizmos.DrawLine(pos4, pos3);
		Gizmos.DrawLine(pos3, pos1);
	}
}
