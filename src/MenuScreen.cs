/*
 * Runs the main menu. Each ShowScreen requests a rewarded video and, when returning from the
 * Screenshot or Dead screen, sends analytics for the last game. It then shows either the rate
 * popup or possibly an interstitial, initializes notifications on the first show only, and fills
 * in the name field and best-score texts. Interstitial pacing lives in intCurrentSessionIndex and
 * intWaitSessionInterval: CanShowAd advances them, and HandleSessionChange resets them whenever
 * SessionCounter reports a new session count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DalraVo.TransportLayer;


using static AdUtilities;
using TMPro;

public class MenuScreen : UIScreen
{
    public CanvasGroup canvasGroup;

    public RectTransform MenuContainer;
    public InputField nameInput;

    public GameObject crossPromoButton;

    public Button playButton, leaderboardButton, skinsButton, tutorialButton;
    public Image Banner;

    public GameObject ScorePanel;

    //controller toggle
    public TextMeshProUGUI controllerToggleText;

    public TextMeshProUGUI bestScoreText;
    public TextMeshProUGUI bestKillText;
    public TextMeshProUGUI bestLevelText;

    public Transform notSoDirty;
    public Transform notDirty;

    int intCurrentSessionIndex;
    int intWaitSessionInterval;



    private Vector2 vec2y = new Vector2(0f,1f);

    private void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so the static event stops
        // calling this menu once it is destroyed.
        SessionCounter.OnSessionCountChanged += HandleSessionChange;
        // -1 marks that no ad check has happened yet in this session.
        intCurrentSessionIndex = -1;
    }

    private void OnDestroy()
    {
        SessionCounter.OnSessionCountChanged -= HandleSessionChange;
    }

    void Start()
    {
        playButton.onClick.AddListener(Handle_PlayButtonClick);
        skinsButton.onClick.AddListener(() => UIScreenController.Instance.OpenSkins());
        tutorialButton.onClick.AddListener(() => { TutorialScreen.from = 0; UIScreenController.Instance.OpenTutorial(); });
        leaderboardButton.onClick.AddListener(Handle_Leaderboard);
    }

    private void Handle_PlayButtonClick()
    {
        // The typed name is saved before branching, so it is kept whichever screen opens next.
        Values.Instance.PlayerName = nameInput.text;
        if (TutorialScreen.TutorialShowed)
        {
            if (!AdUtilities.HasRewardedVideo())
            {
                GameManager.Instance.StartGame(1, 16.7f, 0, 0, false); 
               
                AnalyticUtility.SendEvent(AnalyticUtility.PlayButtonClicked);
            }
            else
                UIScreenController.Instance.OpenStartOfferScreen();




        }
        else
        {
            TutorialScreen.from = 1;
            UIScreenController.Instance.OpenTutorial();
        }
    }

    public override void ShowScreen()
    {
        TransportLayer.AdManager.RequestRewardedVideo(AdUtilities.RewardedAdUnitId);

        if (UIScreenController.Instance.PreviousScreenType == UIScreenType.Screenshot || UIScreenController.Instance.PreviousScreenType == UIScreenType.Dead)
            SendGameAnalytics();

        // When the rate popup is shown, CanShowAd is not called, so the ad pacing counters stay
        // unchanged for that visit.
        if (SessionCounter.ConsecutiveDayCount >= 2 && GameManager.Instance.firstGamePlayed && RatePopup.instance.CanShowRate())
            RatePopup.instance.ShowPopup();
        else
        {
            // CanShowAd runs before the GameFlag check, so its counters advance on every other
            // visit, even when GameFlag is false. Showing an ad clears GameFlag.
            if (CanShowAd(ScoreManager.LastSurviveTime) && GameManager.Instance.GameFlag)
            {
                GameManager.Instance.GameFlag = false;
                StartCoroutine(WaitForAd());
                TransportLayer.AdManager.ShowInterstitialAd(AdUtilities.InterstitalAdUnitId);
            }
        }

        if (!DataManager.NotificationInitializedFirstTime)
        {
            DataManager.NotificationInitializedFirstTime = true;
            if (!TransportLayer.NotificationManager.IsInitialized())
                DalraVo.TransportLayer.TransportLayer.Instance.InitializeNotificationManager();
        }

        nameInput.text = Values.Instance.PlayerName;

        bestScoreText.text = ScoreManager.BestScore.ToString();
        bestKillText.text = ScoreManager.BestKill.ToString();
        bestLevelText.text = ScoreManager.BestLevel.ToString();


    }


    void HandleSessionChange()
    {
        intCurrentSessionIndex = -1;
    }

    static UnityEngine.Events.UnityAction ii;
    static UnityEngine.Events.UnityAction ij;

    void Handle_Leaderboard()
    {
        SocialPlatformUtilities.ShowLeaderboard();
    }

    //This prevents App install popup.
    IEnumerator WaitForAd()
    {
        canvasGroup.interactable = false;
        // This is a realtime wait, so the 3 s pass even if Time.timeScale changes while the ad is
        // up.
        yield return new WaitForSecondsRealtime(3f);

        canvasGroup.interactable = true;

    }

    bool CanShowAd(float gameLength)
    {
        // The first check in a session only needs a ready interstitial; the time and play-length
        // limits are skipped. It sets the count to 1, so the next check is eligible immediately.
        if (intCurrentSessionIndex == -1)
        {
            intCurrentSessionIndex = 0;
            intWaitSessionInterval = 1;
            return DalraVo.TransportLayer.TransportLayer.AdManager.IsInterstitialReady(AdUtilities.InterstitalAdUnitId);
        }

        // Later checks count the gap down. Once it reaches 0, the minimum time since the last ad,
        // the minimum game length and readiness must all hold. A failed check leaves the count at
        // or below 0, so the next check is eligible again.
        intWaitSessionInterval--;
        if (intWaitSessionInterval <= 0 && Time.time - AdUtilities.LastAdShowTime >= RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.minShowTime && gameLength >= RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.minPlayTime && DalraVo.TransportLayer.TransportLayer.AdManager.IsInterstitialReady(AdUtilities.InterstitalAdUnitId))
        {
            intCurrentSessionIndex++;
            intCurrentSessionIndex %= RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.showGaps.Length;
            // showGaps is used cyclically. With showGaps {2, 3}, a show moves the index to 1 and
            // sets the count to 4, so the next three checks return false and the fourth may show
            // again.
            intWaitSessionInterval = RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.showGaps[intCurrentSessionIndex] + 1;
            return true;
        }

        return false;
    }


    void SendGameAnalytics()
    {
        // The values come from ScoreManager as GameScreen.HideScreen stored them for the game just
        // finished.
        AnalyticUtility.SendEvent(AnalyticUtility.PlayTime, ScoreManager.LastSurviveTime);
        AnalyticUtility.SendEvent(AnalyticUtility.LastScore, ScoreManager.LastScore);
        AnalyticUtility.SendEvent(AnalyticUtility.LastLevel, ScoreManager.LastLevel);
        AnalyticUtility.SendEvent(AnalyticUtility.LastKill, ScoreManager.LastKill);

        if (GameManager.Instance.SelectedControllerType == ControllerType.STATIC)
            AnalyticUtility.SendEvent(AnalyticUtility.ControllerTypeStatic);
        else
            AnalyticUtility.SendEvent(AnalyticUtility.ControllerTypeDynamic);
    }




}
