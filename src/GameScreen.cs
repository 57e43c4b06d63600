/*
 * Drives the in-game HUD. Opening it resets the camera, preloads ads, turns on the controller for
 * the selected type and records a start time. Closing it turns that controller off and copies the
 * player unit's survive time, score, kills, level and mass into ScoreManager, and each transition
 * raises a static event. Coroutines slide the screenshot button out and back, fill the boost
 * slider, and capture a screenshot with the HUD faded out.
 */
using System.Collections;
using System.Collections.Generic;
using DalraVo.TransportLayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : UIScreen
{
    /// <summary>
    /// Awake keeps the first GameScreen as the instance and destroys the GameObject of any later
    /// one.
    /// </summary>
    private static GameScreen instance;
    public static GameScreen Instance { get => instance; }

    public Unit PlayerUnit;
    public Button takeScreenshot;
    private RectTransform ssButtonRect;
    private Vector2 startingPos;
    private Vector2 endPos;

    [SerializeField]
    private Slider m_Slider;

    public GameObject staticController, dynamicController;
    public GameObject boostButton;

    public CanvasGroup levelBar, scoreBoard, controlPanelGroup;
    public Animator screenshotAnim;
    public RawImage screenshotImage;
    public RectTransform container;
    public GameObject CountDownArea;
    public TextMeshProUGUI countDownText;

    public static event GameScreenAction OnGameScreenOpened;
    public static event GameScreenAction OnGameScreenClosed;


    private float startTime;

    /// <summary>
    /// These yield instructions are created once and reused by every coroutine below, so no wait
    /// allocates a new one.
    /// </summary>
    WaitForEndOfFrame wfef = new WaitForEndOfFrame();
    WaitForSeconds wf5s = new WaitForSeconds(5f);
    WaitForSeconds wf1s = new WaitForSeconds(1f);


    void Awake()
    {
        if (instance == null)
            instance = this;

        else
            Destroy(gameObject);

        ssButtonRect = takeScreenshot.transform as RectTransform;
        startingPos = ssButtonRect.anchoredPosition;
        endPos = new Vector2(0, startingPos.y);


        takeScreenshot.onClick.AddListener(() =>
        {
            StartCoroutine(TakeScreenshot());
            GameManager.Instance.screenshotTaken = true;

            // Snaps the button back to its rest position in case the hint slide has moved it.
            ssButtonRect.anchoredPosition = startingPos;
        });


    }

    protected override void OnEnable()
    {
        base.OnEnable();

    }

    protected override void OnDisable()
    {
        base.OnDisable();

    }

    public override void ShowScreen()
    {
        FollowingCamera.instance.ResetSize();

        TransportLayer.AdManager.RequestInterstitialAd(AdUtilities.InterstitalAdUnitId);
        TransportLayer.AdManager.RequestRewardedVideo(AdUtilities.RewardedAdUnitId);

        ssButtonRect.anchoredPosition = startingPos;
        // Normalized time 1 jumps the TakeScreenshot clip to its end. TakeScreenshot later replays
        // the same clip from 0.
        screenshotAnim.Play("TakeScreenshot", 0, 1f);

        takeScreenshot.enabled = true;

        StartCoroutine(WaitForButtonMove(endPos, 0.3f));

        if (GameManager.Instance.SelectedControllerType == ControllerType.STATIC)
            staticController.SetActive(true);

        else
            dynamicController.SetActive(true);

        // Backdating by GameLenght adds it to the survive time in HideScreen. With GameLenght 10
        // and a show at t=100, startTime is 90, so hiding at t=130 gives 40.
        startTime = Time.time - GameManager.Instance.GameLenght;



        // A static event with no subscribers is null, hence the check.
        if (OnGameScreenOpened != null)
            OnGameScreenOpened();
    }

    public override void HideScreen()
    {

        if (GameManager.Instance.SelectedControllerType == ControllerType.STATIC)
            staticController.SetActive(false);

        else
            dynamicController.SetActive(false);

        float surviveTime = Time.time - startTime;
        ScoreManager.LastSurviveTime = surviveTime;

        ScoreManager.LastScore = PlayerUnit.Point;
        ScoreManager.LastKill = PlayerUnit.KillCount;
        ScoreManager.LastLevel = PlayerUnit.Level;
        ScoreManager.LastMass = PlayerUnit.Mass;

        if (OnGameScreenClosed != null)
            OnGameScreenClosed();
    }

    public void SetCountDownStatus(bool status)
    {
        CountDownArea.SetActive(status);
    }

    public void UpdateCountDown(float countDown)
    {
        // F1 rounds to one decimal, so 3.46 is shown as "3.5 sec.".
        countDownText.SetText(string.Format("{0} sec.", countDown.ToString("F1")));
    }

    #region InviteFriends

    // This moves the TakeScreenshot object slightly to the right to let new players know about it.
    IEnumerator WaitForButtonMove(Vector2 end, float seconds)
    {
        yield return wf5s;


        // Yielding each nested coroutine runs the steps in order: 5 s idle, a 0.3 s slide out, 5 s
        // shown, then a 0.3 s slide back.
        yield return StartCoroutine(MoveOverSeconds(startingPos, end, seconds));

        yield return wf5s;

        yield return StartCoroutine(MoveOverSeconds(end, startingPos, seconds));

    }

    IEnumerator MoveOverSeconds(Vector2 start, Vector2 end, float seconds)
    {
        float elapsedTime = 0;
        while (elapsedTime <= seconds)
        {
            ssButtonRect.anchoredPosition = Vector2.Lerp(start, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return wfef;
        }
        // The loop usually ends with t just under 1, so the final position is set exactly here.
        ssButtonRect.anchoredPosition = end;
    }

    #endregion

    #region BoostBar
    //Boost fill amount
    public void SetBoostBarFill(float val)
    {
        m_Slider.value = val;
    }

    public void SetFullBoost()
    {
        StartCoroutine(FillInTime());
    }

    IEnumerator FillInTime()
    {
        // MoveTowards lands exactly on 1, so this equality ends the loop. At 1.5 per second, a
        // fill from 0 takes about 0.67 s.
        while (m_Slider.value != 1f)
        {

            yield return wfef;
            m_Slider.value = Mathf.MoveTowards(m_Slider.value, 1, Time.deltaTime * 1.5f);
        }
    }
    #endregion

    #region ScreenShot Module
    IEnumerator TakeScreenshot()
    {
        takeScreenshot.enabled = false;
        takeScreenshot.gameObject.SetActive(false);

        // The HUD groups are hidden by alpha so they stay out of the capture, and they come back
        // after the capture coroutine finishes.
        controlPanelGroup.alpha = 0f;
        levelBar.alpha = 0f;
        scoreBoard.alpha = 0f;

        yield return StartCoroutine(CaptureScreenshot.instance.TakeScreenshotWithLogoCoroutine());

        controlPanelGroup.alpha = 1f;
        levelBar.alpha = 1f;
        scoreBoard.alpha = 1f;

        takeScreenshot.gameObject.SetActive(true);
        screenshotAnim.Play("TakeScreenshot", 0, 0);

        screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;

        // The button stays disabled for one second after the preview appears, so a tap in that
        // time starts no new capture.
        yield return wf1s;


        takeScreenshot.enabled = true;
    }

    #endregion

    public delegate void GameScreenAction();
}
