/*
 * Runs the match loop as a scene singleton. Awake wires ad and analytics handlers, caches the play
 * area size and gathers the AI units; Start seeds those units with random names, skins and masses;
 * and the Respawner coroutine reinitializes dead units queued through AddToDeadUnitQueue.
 * StartGame clears units away from the player's spawn box, initializes the player and raises
 * OnGameStart. FinishGame raises OnGameEnd, then either offers a revive or runs FinishGameRoutine
 * to choose the next screen. Skin, item, color and controller choices persist in PlayerPrefs, and
 * static helpers supply level-to-mass conversion, random positions and 2D vector math.
 */
using System.Collections;
using System.Collections.Generic;
using DalraVo.TransportLayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public delegate void GameActions();

    /// <summary>
    /// Set by the first GameManager to run Awake; any later copy destroys its own GameObject.
    /// </summary>
    private static GameManager instance = null;
    public static GameManager Instance
    {
        get { return instance; }
    }

    public static event GameActions OnGameStart;
    public static event GameActions OnGameEnd;
    /// <summary>
    /// Side length of the square play area, copied from Values in Awake. It is static so
    /// GetRandomPosition can read it, and it is 0 until Awake runs.
    /// </summary>
    private static float m_AreaSize = 0;
    [SerializeField]
    private Transform m_UnitContainer;
    [SerializeField]
    private PlayerUnit m_PlayerUnit;
    /// <summary>
    /// Filled in Awake with the Unit on the first child of each UnitContainer child, in child
    /// order.
    /// </summary>
    private List<Unit> m_Units;

    public Animator DieAnim;
    public TextMeshProUGUI DieMessageLabel;
    public ScoreBoard ScoreBoard;
    public SkinStore SkinStore;

    /// <summary>
    /// Units waiting to be respawned. Respawner takes at most one per quarter-second tick, oldest
    /// first.
    /// </summary>
    private Queue<Unit> m_DeatUnitQueue;

    internal bool screenshotTaken;
    /// <summary>
    /// True while the current run was started as a revive. FinishGame reads it so a revived run
    /// cannot offer a second revive.
    /// </summary>
    private bool revive;
    public ControllerType SelectedControllerType
    {
        // Stored as the enum member name and defaults to STATIC. Enum.Parse throws if the saved
        // string is not a ControllerType name.
        get { return (ControllerType)System.Enum.Parse(typeof(ControllerType), PlayerPrefs.GetString("SelectedControllerType", ControllerType.STATIC.ToString())); }
        set { PlayerPrefs.SetString("SelectedControllerType", value.ToString()); }
    }
    public PlayerUnit PlayerUnit
    {
        get { return m_PlayerUnit; }
    }
    public Transform UnitContainer
    {
        get { return m_UnitContainer; }
    }
    public List<Unit> Units
    {
        get { return m_Units; }
    }
    public int SelectedSkinIndex
    {
        get { return PlayerPrefs.GetInt("SelectedSkinIndex", 0); }
        set { PlayerPrefs.SetInt("SelectedSkinIndex", value); }
    }
    public int SelectedItemIndex
    {
        get { return PlayerPrefs.GetInt("SelectedItemIndex", 0); }
        set { PlayerPrefs.SetInt("SelectedItemIndex", value); }
    }
    public int SelectedColorIndex
    {
        get { return PlayerPrefs.GetInt("SelectedColorIndex", 0); }
        set { PlayerPrefs.SetInt("SelectedColorIndex", value); }
    }

    /// <summary>
    /// Kept across a revive: StartGame resets it only when revive is false, and FinishGame sets it
    /// from ScoreManager.LastSurviveTime when it offers a revive.
    /// </summary>
    private float gameLenght;
    public float GameLenght
	{
        get { return gameLenght; }
	}
	
	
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

        // Uses the first configured rewarded and interstitial unit ids, so both lists must be
        // non-empty.
        AdUtilities.RewardedAdUnitId = TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id;
        AdUtilities.InterstitalAdUnitId = TransportLayer.MoPubAdManagerConfig.InterstitialAdUnits[0].id;

        TransportLayer.AdManager.OnInterstitialShowEvent += AdUtilities.HandleInterstitialAdShow;
        TransportLayer.AdManager.OnRewardedVideoShowEvent += AdUtilities.HandleRewardedAdShow;


        TransportLayer.AppTrackingManager.OnInitialized += HandleAppTrackingInitialize;
        SessionCounter.OnSessionCountChanged += HandleSessionChange;

        // Started only once here; HandleSessionChange restarts it on each new session.
        if (SessionLengthCalculatorRoutine == null)
        {
            SessionLengthCalculatorRoutine = StartCoroutine(SessionLengthCalculator());
        }

        Application.targetFrameRate = 60;

        // Must run before any GetRandomPosition call, including the ones in Start and StartGame.
        m_AreaSize = Values.Instance.AreaSize;
        m_Units = new List<Unit>();
        m_DeatUnitQueue = new Queue<Unit>();

        for (int i = 0; i < UnitContainer.childCount; i++)
        {
            // Expects every child of UnitContainer to have its own first child carrying a Unit
            // component.
            m_Units.Add(UnitContainer.GetChild(i).GetChild(0).GetComponent<Unit>());
        }

    }

    private void Start()
    {
        int unitMass = 0;
        int skinIndex = 0;

        Color skinColor = Color.white;
        Color outlineColor = Color.white;

        // Starts at 1 and leaves element 0 alone; StartGame gives the player index 0. Each AI unit
        // gets a level from 1 to 7 and a percentage from 0 to 99, because the int form of
        // Random.Range excludes its upper bound.
        for (int i = 1, cnt = m_Units.Count; i < cnt; i++)
        {
            unitMass = GetMass(Random.Range(1, 8), Random.Range(0, 100));

            skinIndex = Random.Range(0, SkinStore.Skins.Count);

            // A color skin takes its fill from an even index in Colors and its outline from the
            // next index. Other skins stay white and use the skin's own outline color.
            if (SkinStore.Skins[skinIndex].skinType == SkinType.Color)
            {
                int colIndex = GetRandomUnitColorIndex();
                skinColor = Values.Instance.Colors[colIndex];
                outlineColor = Values.Instance.Colors[colIndex + 1];
            }
            else
            {
                skinColor = Color.white;
                outlineColor = SkinStore.Skins[skinIndex].outlineColor;
            }

            m_Units[i].InitializeWithPoint(i,
                                           Values.Instance.Names[Random.Range(0, Values.Instance.Names.Count)],
                                           GetRandomPosition(3),
                                           Random.insideUnitCircle.normalized,
                                           skinIndex,
                                           skinColor,
                                           outlineColor,
                                           unitMass,
                                           unitMass,
                                           0);
        }


        StartCoroutine(Respawner());
    }

    #region Advertising
    private void HandleAppTrackingInitialize()
    {
        AppTrackingAnalyticUtility.AppSessionEvent();

        // On the first initialization ever, a zero is sent for each tracked counter so they start
        // from a baseline. AppSessionEvent above is sent every time.
        if (!AppTrackingAnalyticUtility.IsAppTrackingInitializedFirstTime)
        {
            AppTrackingAnalyticUtility.IsAppTrackingInitializedFirstTime = true;

            AppTrackingAnalyticUtility.InterstitialAdCountEvent(0);
            AppTrackingAnalyticUtility.RewardedAdCountEvent(0);
            AppTrackingAnalyticUtility.ActiveDayEvent(0);
            AppTrackingAnalyticUtility.AppTimeEvent(0);
            AppTrackingAnalyticUtility.TotalPlayCountEvent(0);
        }
    }

    private void HandleSessionChange()
    {
        // A stored zero marks the first session: the current time is recorded and no active-day
        // event is sent. Later sessions report the whole days elapsed since that first open.
        if (DataManager.FirstOpenedDateAsMilliseconds == 0)
        {
            DataManager.FirstOpenedDateAsMilliseconds = Utilities.GetUTCTimeAsMilliseconds();
        }
        else
        {
            AppTrackingAnalyticUtility.ActiveDayEvent(Utilities.ConvertMillisecondsToDays(Utilities.GetUTCTimeAsMilliseconds() - DataManager.FirstOpenedDateAsMilliseconds));
        }

        // Restarting resets the minute count, so AppTimeEvent reports minutes within the current
        // session.
        if (SessionLengthCalculatorRoutine != null)
        {
            StopCoroutine(SessionLengthCalculatorRoutine);
            SessionLengthCalculatorRoutine = StartCoroutine(SessionLengthCalculator());
        }
    }

    Coroutine SessionLengthCalculatorRoutine;
    IEnumerator SessionLengthCalculator()
    {
        int minCount = 0;
        while (true)
        {
            // Uses a realtime wait, so the count keeps running when timeScale changes.
            yield return new WaitForSecondsRealtime(60);
            minCount++;
            AppTrackingAnalyticUtility.AppTimeEvent(minCount);
        }
    }

    #endregion


    #region Game

    [HideInInspector]
    public bool firstGamePlayed = false;
    [HideInInspector]
    public bool GameFlag = false;

    public void StartGame(int level = 1, float percentage = 16.7f, int point = 0, int kill = 0, bool revive = false)
    {
        // Stored for FinishGame. On a revive, the previous gameLenght is kept.
        this.revive = revive;

        if (!revive)
        {
            gameLenght = 0;
        }

        firstGamePlayed = true;
        GameFlag = true;

        DataManager.TotalPlayCount++;
        AppTrackingAnalyticUtility.TotalPlayCountEvent(DataManager.TotalPlayCount);
        AppTrackingAnalyticUtility.GameStartEvent();

        Vector2 pos = GetRandomPosition(3);

        // Finds units inside a box the size of the main camera's view, centered on the player's
        // spawn point.
        Collider2D[] cols = Physics2D.OverlapBoxAll(pos, new Vector2(Camera.main.aspect * Camera.main.orthographicSize * 2, Camera.main.orthographicSize * 2), 0, (1 << GameLayers.Unit.Value));

        Vector2 newPos;
        int counter;
        // Each unit found is moved to a fresh random spot outside the camera area around pos.
        // After five resamples the loop stops, and that unit is killed instead of moved.
        for (int i = 0; i < cols.Length; i++)
        {
            newPos = GetRandomPosition(3);
            counter = 0;
            while (FollowingCamera.instance.IsInsideOfCamera2D(newPos, pos))
            {
                newPos = GetRandomPosition(3);
                counter++;
                if (counter >= 5)
                {
                    break;
                }
            }
            if (counter >= 5)
            {
                cols[i].GetComponent<Unit>().Die();
            }
            else
            {
                cols[i].GetComponent<Unit>().SetPosition(newPos);
            }
        }

        UIScreenController.Instance.OpenGame();

        Color skinColor;
        Color outlineColor;

        Skin skin = SkinCollection.Instance.SelectedSkin;

        // Uses the same pairing rule as for AI units: the saved SelectedColorIndex is the fill and
        // the next entry is the outline.
        if (skin.skinType == SkinType.Color)
        {
            skinColor = Values.Instance.Colors[SelectedColorIndex];
            outlineColor = Values.Instance.Colors[SelectedColorIndex + 1];
        }
        else
        {
            skinColor = Color.white;
            outlineColor = skin.outlineColor;
        }

        // The player is index 0. With the defaults of level 1 at 16.7 percent, GetMass returns
        // (int)(LevelPoint * 0.167).
        m_PlayerUnit.InitializeWithPoint(0,
                           Values.Instance.PlayerName,
                           pos,
                           Random.insideUnitCircle.normalized,
                           SelectedSkinIndex,
                           skinColor,
                           outlineColor,
                           point,
                           GetMass(level, percentage),
                           kill);

        if (OnGameStart != null)
            OnGameStart();
    }

    public void FinishGame(bool hasKiller, string name = "", int level = 0, int score = 0)
    {
        if (hasKiller)
            DieMessageLabel.text = string.Format("{0} killed you!\nYour level was {1}.\nYour score was {2}.", name, level, score);
        else
            DieMessageLabel.text = string.Format("You killed yourself!\nYour level was {0}.\nYour score was {1}.", level, score);

        if (OnGameEnd != null)
            OnGameEnd();

        // A revive is offered only on a first death at level 4 or higher while a rewarded video is
        // ready. Otherwise, including any death after a revive, the finish routine runs at once.
        if (!revive && level >= 4 && AdUtilities.HasRewardedVideo())
        {
            UIScreenController.Instance.OpenRevive();
            gameLenght = ScoreManager.LastSurviveTime;
        }
        else
        {
            StartCoroutine(FinishGameRoutine());
        }
    }

    public void FinishGameFromRevive()
    {
        StartCoroutine(FinishGameRoutine());
    }

    private IEnumerator FinishGameRoutine()
    {
        UIScreenController.Instance.OpenDead();
        DieAnim.gameObject.SetActive(true);
        DieAnim.Play("Play", -1, 0f);
        // Uses a scaled-time wait, so the death animation lasts three game seconds before the
        // stats are saved.
        yield return new WaitForSeconds(3);
        DieAnim.gameObject.SetActive(false);

        DataManager.TotalCompletedCount++;
        AppTrackingAnalyticUtility.GameEndEvent();

        // This run's kills are added to the total once per finished game, after the wait.
        ScoreManager.TotalKillCount += ScoreManager.LastKill;

        // CheckItems runs before IndexList is read. Any entries lead to the congrats screen;
        // otherwise screenshotTaken chooses between the menu and the screenshot screen.
        SkinCollection.Instance.CheckItems();
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            UIScreenController.Instance.OpenCongrats();
        }
        else if (!instance.screenshotTaken)
        {
            UIScreenController.Instance.OpenMenu();
        }
        else
        {
            UIScreenController.Instance.OpenScreenshot();
        }
    }

    public void AddToDeadUnitQueue(Unit unit)
    {
        m_DeatUnitQueue.Enqueue(unit);
    }

    #endregion


    #region Unit Controller
    private IEnumerator Respawner()
    {
        // One cached wait object is reused for every quarter-second tick.
        WaitForSeconds wfs = new WaitForSeconds(0.25f);
        int skinIndex = 0;
        Color skinColor = Color.white;
        Color outlineColor = Color.white;

        int val = 0;
        while (true)
        {
            yield return wfs;

            if (m_DeatUnitQueue.Count > 0)
            {
                Unit unit = m_DeatUnitQueue.Dequeue();

                skinIndex = Random.Range(0, SkinStore.Skins.Count);

                if (SkinStore.Skins[skinIndex].skinType == SkinType.Color)
                {
                    int skinColorIndex = GetRandomUnitColorIndex();
                    skinColor = Values.Instance.Colors[skinColorIndex];
                    outlineColor = Values.Instance.Colors[skinColorIndex + 1];
                }
                else
                {
                    skinColor = Color.white;
                    outlineColor = SkinStore.Skins[skinIndex].outlineColor;
                }

                // Once the player has led the scoreboard for 30 seconds or more, respawned units
                // are sized near the player: levels from max(1, Level - 2) to Level + 1 at 30 to
                // 59 percent, so a level 5 player meets levels 3 to 6. Otherwise they get levels 1
                // to 7 at 0 to 74 percent.
                if (ScoreBoard.FirstPlayerIndex == m_PlayerUnit.Index && ScoreBoard.FirstPlayerDuration >= 30f)
                {
                    val = GetMass(Random.Range(Mathf.Max(1, m_PlayerUnit.Level - 2), m_PlayerUnit.Level + 2), Random.Range(30, 60));
                }
                else
                {
                    val = GetMass(Random.Range(1, 8), Random.Range(0, 75));
                }

                int colIndex = GetRandomUnitColorIndex();

              
                Vector3 pos = Vector3.zero;
                // Waits a frame before each try and resamples until IsInsideOfLOD is false, so the
                // search is spread over frames.
                do
                {
                    yield return null;
                    pos = GetRandomPosition(3);
                } while (FollowingCamera.instance.IsInsideOfLOD(pos));


                // Reuses the unit's own index and passes val for both mass arguments, as Start
                // does.
                unit.InitializeWithPoint(unit.Index,
                                         Values.Instance.Names[Random.Range(0, Values.Instance.Names.Count)],
                                         pos,
                                         Random.insideUnitCircle.normalized,
                                         skinIndex,
                                         skinColor,
                                         outlineColor,
                                         val,
                                         val,
                                         0);
            }
        }
    }
    #endregion

    /// <summary>
    /// Sums i * LevelPoint for each level below the given one, then adds the given percentage of
    /// level * LevelPoint. With LevelPoint 10, level 3 at 50 percent gives 10 + 20 = 30, plus
    /// (int)(3 * 10 * 0.5) = 15, for 45.
    /// </summary>
    public int GetMass(int level, float percentage)
    {
        int mass = 0;

        for (int i = 1; i < level; i++)
        {
            mass += i * Values.Instance.LevelPoint;
        }

        mass += (int)(level * Values.Instance.LevelPoint * (percentage / 100));

        return mass;
    }

    /// <summary>
    /// Keeps gap / 2 away from each edge of the square centered on the origin. With area size 100
    /// and gap 3, both axes span -48.5 to 48.5.
    /// </summary>
    public static Vector2 GetRandomPosition(float gap)
    {
        return new Vector2(Random.Range((-m_AreaSize + gap) / 2, (m_AreaSize - gap) / 2), Random.Range((-m_AreaSize + gap) / 2, (m_AreaSize - gap) / 2));
    }

    /// <summary>
    /// Resamples until the point is outside the IsInsideOfLOD area, with no retry limit.
    /// </summary>
    public static Vector2 GetRandomAIPosition()
    {
        Vector2 pos = GetRandomPosition(3);
        while (FollowingCamera.instance.IsInsideOfLOD(pos))
        {
            pos = GetRandomPosition(3);
        }

        return pos;
    }

    public static int GetRandomColorIndex()
    {
        return Random.Range(0, Values.Instance.Colors.Length);
    }

    /// <summary>
    /// Rounds an odd index down to even, so the result is a fill color whose outline sits at index
    /// + 1.
    /// </summary>
    public static int GetRandomUnitColorIndex()
    {
        int index = GetRandomColorIndex();

        if (index % 2 != 0)
            index--;

        return index;
    }

    /// <summary>
    /// Rotates counterclockwise by the given degrees: (1, 0) rotated by 90 gives about (0, 1).
    /// </summary>
    public static Vector2 Rotate(Vector2 rotationVector, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        float x = rotationVector.x;
        float y = rotationVector.y;

        rotationVector.x = (cos * x) - (sin * y);
        rotationVector.y = (sin * x) + (cos * y);

        return rotationVector;
    }

    public static Vector2 RadianToVector2(float radian)
    {
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }

    public static Vector2 DegreeToVector2(float degree)
    {
        return RadianToVector2(degree * Mathf.Deg2Rad);
    }

    /// <summary>
    /// Returns, in radians from -pi to pi, the direction of the vector from vec1 to vec2; for
    /// example, (0, 0) to (0, 1) gives pi / 2.
    /// </summary>
    public static float GetAngleBetween(Vector2 vec1, Vector2 vec2)
    {
        Vector2 deltaPoints = vec2 - vec1;
        return Mathf.Atan2(deltaPoints.y, deltaPoints.x);
    }

    public Sprite[] AdButtonSprites;
    public Sprite GetAdButtonSprite()
    {
        return AdButtonSprites[1];
    }
}
