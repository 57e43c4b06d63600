/*
 * Pre-game offer screen. A rewarded video starts the game at level 3 and counts the use. Closing
 * the screen, or a result other than a reward, starts at level 1. Every start passes 16.7, zero
 * score, zero kills and false.
 */
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;

public class StartOfferScreen : UIScreen
{
    private const int StartBiggerLevel = 3;

    public Button startBiggerButton;
    public Button closeButton;

    void Awake()
    {
        startBiggerButton.onClick.AddListener(Handle_StartBiggerButtonClick);
        closeButton.onClick.AddListener(Handle_CloseButtonClick);
    }

    public override void ShowScreen()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.StartBiggerScreenOpened);
    }

    private void Handle_StartBiggerButtonClick()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.StartBiggerButtonClicked);

        // Removing before adding keeps a single subscription no matter how often the button is
        // tapped.
        TransportLayer.AdManager.OnRewardedVideoShowEvent -= HandleRewardedVideoShow;
        TransportLayer.AdManager.OnRewardedVideoShowEvent += HandleRewardedVideoShow;
        TransportLayer.AdManager.ShowRewardedVideo(AdUtilities.RewardedAdUnitId, AdUtilities.RewardedAd.StartBigger.ToString());
    }

    private void Handle_CloseButtonClick()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.CloseStartBiggerButtonClicked);

        GameManager.Instance.StartGame(1, 16.7f, 0, 0, false);
    }

    private void HandleRewardedVideoShow(string unitId, string from, AdResult result)
    {
        // Only results tagged StartBigger are handled; the handler detaches after the first one,
        // so a later video cannot restart the game.
        if (from != AdUtilities.RewardedAd.StartBigger.ToString())
            return;

        TransportLayer.AdManager.OnRewardedVideoShowEvent -= HandleRewardedVideoShow;

        if (result == AdResult.REWARD)
        {
            DataManager.TotalStartStrongerCount++;
            GameManager.Instance.StartGame(StartBiggerLevel, 16.7f, 0, 0, false);
        }
        else
        {
            GameManager.Instance.StartGame(1, 16.7f, 0, 0, false);
        }
    }
}
