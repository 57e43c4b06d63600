/*
 * Tutorial screen whose continue button marks the tutorial seen in PlayerPrefs and then routes by
 * from. A value of 0 returns to the menu. Any other value opens the start offer when a rewarded
 * video is available, and otherwise starts the game directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreen : UIScreen
{
    public static int from;

    public static bool TutorialShowed
    {
        get
        {
            return PlayerPrefs.GetInt("TutorialShowed", 0) == 0 ? false : true;
        }
        set
        {
            PlayerPrefs.SetInt("TutorialShowed", value ? 1 : 0);
        }
    }

    public Button continueButton;

    void Awake()
    {
        continueButton.onClick.AddListener(Handle_ContinueButtonClick);
    }

    private void Handle_ContinueButtonClick()
    {
        TutorialShowed = true;

        if (from == 0)
        {
            UIScreenController.Instance.OpenMenu();
        }
        else if (AdUtilities.HasRewardedVideo())
        {
            UIScreenController.Instance.OpenStartOfferScreen();
        }
        else
        {
            GameManager.Instance.StartGame(1, 16.7f, 0, 0, false);

            AnalyticUtility.SendEvent(AnalyticUtility.PlayButtonClicked);
        }
    }
}
