/*
 * Rating prompt that shows at most once per component instance and never after the player has
 * rated. The rated flag lives in PlayerPrefs, while the shown flag lives on the instance. Rating
 * calls the TransportLayer rating system, saves the flag, logs analytics and hides the popup.
 */
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : MonoBehaviour
{
    public static RatePopup instance;

    public GameObject popup;
    public Button rateButton;
    public Button laterButton;

    private bool shown;

    public static bool IsRated
    {
        get
        {
            // Any nonzero stored value counts as rated; a missing key means not rated.
            return PlayerPrefs.GetInt("IsRated", 0) == 0 ? false : true;
        }
        set
        {
            PlayerPrefs.SetInt("IsRated", value ? 1 : 0);
        }
    }

    void Awake()
    {
        instance = this;

        rateButton.onClick.AddListener(Handle_RateButtonClick);
        laterButton.onClick.AddListener(HidePopup);
    }

    public bool CanShowRate()
    {
        return !IsRated && !shown;
    }

    public void ShowPopup()
    {
        shown = true;
        popup.SetActive(true);
    }

    public void HidePopup()
    {
        popup.SetActive(false);
    }

    private void Handle_RateButtonClick()
    {
        TransportLayer.RatingSystem.Rate();
        IsRated = true;
        AnalyticUtility.SendEvent(AnalyticUtility.RateGame);
        HidePopup();
    }
}
