/*
 * Base circular unit that moves along MoveDirection each frame while alive and eats whatever it
 * overlaps. Collectibles add their mass and points; lighter living units are killed and absorbed.
 * Mass drives both scale and level, and a rise in level after spawning calls OnLevelUp.
 * Initialization reactivates the object and resets all state, so one object can be reused across
 * lives. Die deactivates it and turns its physics off.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    public const float MaxBoostTime = 3f;
    private const float ScalePerMass = 0.1f;

    [SerializeField]
    protected CircularMesh m_Area;
    [SerializeField]
    private Perception m_Perception;
    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;
    [SerializeField]
    private CircleCollider2D m_Collider;

    protected Vector2 m_MoveDirection;

    private Sprite m_DefaultSprite;
    private bool m_ComponentsFound;
    /// <summary>
    /// Starts empty and is replaced each frame by that frame's overlap result.
    /// </summary>
    private Collider2D[] m_Touching = new Collider2D[0];

    private int m_Index;
    private string m_Name;
    private int m_Mass;
    private int m_Point;
    private int m_KillCount;
    private int m_Level;
    private bool m_IsAlive;
    private bool m_BoostEnabled;
    private float m_BoostTime;

    #region Properties
    public int Index
    {
        get { return m_Index; }
    }
    public string Name
    {
        get { return m_Name; }
    }
    public int Mass
    {
        get { return m_Mass; }
    }
    public int Point
    {
        get { return m_Point; }
    }
    public int KillCount
    {
        get { return m_KillCount; }
    }
    public int Level
    {
        get { return m_Level; }
    }
    public int Rank { get; set; }
    public float Speed
    {
        // Speed depends only on the boost flag; subclasses set BoostEnabled.
        get { return m_BoostEnabled ? Values.Instance.UnitBoostedSpeed : Values.Instance.UnitSpeed; }
    }
    public Vector2 MoveDirection
    {
        get { return m_MoveDirection; }
    }
    public Vector2 Position
    {
        get { return transform.position; }
    }
    public bool BoostEnabled
    {
        get { return m_BoostEnabled; }
        set { m_BoostEnabled = value; }
    }
    public float BoostTime
    {
        get { return m_BoostTime; }
        set { m_BoostTime = value; }
    }
    public bool IsAlive
    {
        get { return m_IsAlive; }
    }
    #endregion

    public virtual void InitializeWithPoint(int index, string name, Vector2 position, Vector2 direction, int skinIndex, Color skinColor, Color outlineColor, int point, int mass, int kill)
    {
        gameObject.SetActive(true);
        // Components must be resolved before SetMass and the renderer are used below.
        FindComponents();

        m_Index = index;
        m_Name = name;
        m_Point = point;
        m_KillCount = kill;
        m_MoveDirection = direction;
        m_BoostEnabled = false;
        m_BoostTime = MaxBoostTime;
        m_IsAlive = true;
        // Setting level 0 before SetMass marks the initial sizing, so spawning at a high mass does
        // not trigger OnLevelUp.
        m_Level = 0;
        SetPosition(position);
        SetMass(mass);

        Skin skin = GameManager.Instance.SkinStore.Skins[skinIndex];
        // Color skins fall back to the sprite the renderer had when FindComponents first ran.
        m_SpriteRenderer.sprite = skin.skinType == SkinType.Image ? skin.skinSprite : m_DefaultSprite;
        m_SpriteRenderer.color = skinColor;
        m_Area.Color = outlineColor;

        m_Perception.EnablePhysics();
    }

    public void SetPosition(Vector2 position)
    {
        // Only x and y change; z keeps its current value.
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public void Die()
    {
        Die(null);
    }

    /// <summary>
    /// Deactivating the object stops its Update and keeps its collider out of later overlap
    /// queries.
    /// </summary>
    public virtual void Die(Transform killer)
    {
        m_IsAlive = false;
        m_BoostEnabled = false;
        FindComponents();
        m_Perception.DisablePhysics();
        gameObject.SetActive(false);
    }

    public bool AmIOutsideofArea()
    {
        float half = Values.Instance.AreaSize / 2f;
        Vector2 position = Position;
        // The play area is a square centred on the origin; a position exactly on the edge still
        // counts as inside.
        return Mathf.Abs(position.x) > half || Mathf.Abs(position.y) > half;
    }

    protected virtual void Update()
    {
        if (!m_IsAlive)
        {
            return;
        }

        // Each frame moves Speed times deltaTime, which is exact only when MoveDirection has unit
        // length.
        Vector3 step = m_MoveDirection * (Speed * Time.deltaTime);
        transform.position += step;

        Eat();
    }

    protected virtual void OnLevelUp()
    {
    }

    #region Eating
    private void Eat()
    {
        // The radius is the collider radius times the larger scale axis, so reach grows with the
        // mass-driven scale.
        float radius = m_Collider.radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
        m_Touching = Physics2D.OverlapCircleAll(Position, radius, (1 << GameLayers.Unit.Value) | (1 << GameLayers.Collectible.Value));

        for (int i = 0; i < m_Touching.Length; i++)
        {
            if (m_Touching[i].gameObject.layer == GameLayers.Collectible.Value)
            {
                Collectible collectible = m_Touching[i].GetComponent<Collectible>();
                // Collectibles that are no longer alive are skipped.
                if (collectible != null && collectible.IsAlive)
                {
                    m_Point += collectible.Mass;
                    collectible.Finalize(transform);
                    SetMass(m_Mass + collectible.Mass);
                }
            }
            else
            {
                Unit other = m_Touching[i].GetComponent<Unit>();
                // Only strictly lighter units are eaten, so two units of equal mass cannot eat
                // each other.
                if (other != null && other != this && other.IsAlive && other.Mass < m_Mass)
                {
                    // The victim's points go to this unit's score, and its mass is added to this
                    // unit's mass.
                    int mass = other.Mass;
                    m_Point += other.Point;
                    m_KillCount++;
                    other.Die(transform);
                    SetMass(m_Mass + mass);
                }
            }
        }
    }

    private void SetMass(int mass)
    {
        m_Mass = mass;
        // Scale grows with the square root of mass: mass 100 gives 1 + 10 * 0.1 = 2.
        transform.localScale = Vector3.one * (1f + Mathf.Sqrt(mass) * ScalePerMass);

        int level = 1;
        // Level becomes the highest n whose GetMass(n, 0) threshold is at or below mass, and never
        // less than 1.
        while (GameManager.Instance.GetMass(level + 1, 0) <= mass)
        {
            level++;
        }

        // Fires only for living, already-sized units and only when the level increases; skipping
        // several levels at once calls it once.
        bool levelUp = m_IsAlive && m_Level > 0 && level > m_Level;
        m_Level = level;
        if (levelUp)
        {
            OnLevelUp();
        }
    }
    #endregion

    private void FindComponents()
    {
        // Runs once per object; Die also calls it, covering a unit that dies before
        // initialization.
        if (m_ComponentsFound)
        {
            return;
        }
        m_ComponentsFound = true;

        if (m_Perception == null)
        {
            m_Perception = GetComponent<Perception>();
        }
        if (m_SpriteRenderer == null)
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (m_Collider == null)
        {
            m_Collider = GetComponent<CircleCollider2D>();
        }
        if (m_Area == null)
        {
            m_Area = gameObject.GetComponentInChildren<CircularMesh>();
        }
        // Captures the renderer's sprite on the first run, before any skin sprite is assigned, as
        // the Color-skin fallback.
        m_DefaultSprite = m_SpriteRenderer.sprite;
    }
}
