/*
 * Revive offer shown after death. Reviving plays a rewarded video; on reward, the game restarts at
 * the last level, score and kills, with the mass progress recovered as a percentage. Closing the
 * screen, or any result other than a reward, finishes the game instead.
 */
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;

public class ReviveScreen : UIScreen
{
    public Button reviveButton;
    public Button closeButton;

    void Awake()
    {
        reviveButton.onClick.AddListener(Handle_ReviveButtonClick);
        closeButton.onClick.AddListener(Handle_CloseButtonClick);
    }

    public override void ShowScreen()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.ReviveScreenOpened);
    }

    private void Handle_ReviveButtonClick()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.ReviveButtonClicked);

        // Removing before adding keeps repeated taps from subscribing the handler more than once.
        TransportLayer.AdManager.OnRewardedVideoShowEvent -= HandleRewardedVideoShow;
        TransportLayer.AdManager.OnRewardedVideoShowEvent += HandleRewardedVideoShow;
        TransportLayer.AdManager.ShowRewardedVideo(AdUtilities.RewardedAdUnitId, AdUtilities.RewardedAd.Revive.ToString());
    }

    private void Handle_CloseButtonClick()
    {
        AnalyticUtility.SendEvent(AnalyticUtility.CloseReviveButtonClicked);

        GameManager.Instance.FinishGameFromRevive();
    }

    private void HandleRewardedVideoShow(string unitId, string from, AdResult result)
    {
        // Other rewarded videos raise the same event, so only results tagged Revive are handled,
        // and the handler detaches after the first one.
        if (from != AdUtilities.RewardedAd.Revive.ToString())
            return;

        TransportLayer.AdManager.OnRewardedVideoShowEvent -= HandleRewardedVideoShow;

        if (result == AdResult.REWARD)
        {
            DataManager.TotalReviveCount++;

            int level = ScoreManager.LastLevel;
            // Half a point over, as GetMass rounds the level's share down.
            float percentage = (ScoreManager.LastMass - GameManager.Instance.GetMass(level, 0) + 0.5f) * 100f / (level * Values.Instance.LevelPoint);

            // The result is clamped to 0–100. For example, if GetMass(2, 0) were 20 and LevelPoint
            // 10, LastMass 27 gives (27 - 20 + 0.5) * 100 / 20 = 37.5.
            GameManager.Instance.StartGame(level, Mathf.Clamp(percentage, 0f, 100f), ScoreManager.LastScore, ScoreManager.LastKill, true);
        }
        else
        {
            GameManager.Instance.FinishGameFromRevive();
        }
    }
}
