/*
 * Skin selection screen. Skin buttons map by position to SkinStore indices and are enabled only
 * for unlocked skins each time the screen shows. Colour buttons switch to the first Color-type
 * skin and set a colour index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsScreen : UIScreen
{
    public Button[] skinButtons;
    public Button[] colorButtons;
    public Button backButton;

    void Awake()
    {
        for (int i = 0; i < skinButtons.Length; i++)
        {
            // Copies the loop variable so each listener keeps its own index.
            int index = i;
            skinButtons[i].onClick.AddListener(() => Handle_SkinButtonClick(index));
        }

        for (int j = 0; j < colorButtons.Length; j++)
        {
            int index = j;
            colorButtons[j].onClick.AddListener(() => Handle_ColorButtonClick(index));
        }

        backButton.onClick.AddListener(() => UIScreenController.Instance.OpenMenu());
    }

    public override void ShowScreen()
    {
        for (int i = 0; i < skinButtons.Length; i++)
        {
            skinButtons[i].interactable = SkinCollection.Instance.IsUnlocked(i);
        }
    }

    private void Handle_SkinButtonClick(int index)
    {
        if (SkinCollection.Instance.IsUnlocked(index))
        {
            GameManager.Instance.SelectedSkinIndex = index;
        }
    }

    private void Handle_ColorButtonClick(int index)
    {
        GameManager.Instance.SelectedSkinIndex = GameManager.Instance.SkinStore.Skins.FindIndex(skin => skin.skinType == SkinType.Color);
        // Buttons map to every second colour index, so button 3 selects colour 6; FindIndex gives
        // -1 when no Color skin exists.
        GameManager.Instance.SelectedColorIndex = index * 2;
    }
}
