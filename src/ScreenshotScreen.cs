/*
 * Shows the captured screenshot with logo and shares it through Instagram's chooser. Closing
 * clears GameManager's screenshot flag and returns to the menu.
 */
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotScreen : UIScreen
{
    public RawImage screenshotImage;
    public Button shareButton;
    public Button closeButton;

    void Awake()
    {
        shareButton.onClick.AddListener(ShareOnInstagram);
        closeButton.onClick.AddListener(Handle_CloseButtonClick);
    }

    public override void ShowScreen()
    {
        screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
    }

    public void ShareOnInstagram()
    {
        // With no capture, nothing is shared or logged; the cast requires the texture to be a
        // Texture2D.
        if (screenshotImage.texture != null)
        {
            string shareText = "Hey! Check out #dotzio. Look at my game! ";
            TransportLayer.ShareMediaManager.ShareOnInstagram(shareText, Utils.StorePageURL, (Texture2D)screenshotImage.texture, InstagramShareType.CHOOSER);
            AnalyticUtility.SendEvent(AnalyticUtility.ShareScreenshotOnInstagram);
        }
    }

    private void Handle_CloseButtonClick()
    {
        GameManager.Instance.screenshotTaken = false;
        UIScreenController.Instance.OpenMenu();
    }
}
