/*
 * Shows newly unlocked skins one at a time, taking skin indices from the front of
 * SkinCollection.Instance.IndexList and looking each up in GameManager.Instance.SkinStore.
 * ShowScreen displays the first queued skin. Each close-button press through ChangeStatus shows
 * the next one, and once the queue is empty it opens the menu or the screenshot screen. The share
 * methods post the displayed skin texture with the store link and record an analytics event.
 */
using DalraVo.TransportLayer;
using UnityEngine;
using UnityEngine.UI;

public class CongratsScreen : UIScreen
{
    public GameObject panel;
    public RawImage skinImage;
    public Image skinOutlineImage;
    public Button closeButton;
    public Button insButton;

    private Texture2D tex;
    /// <summary>
    /// Name of the skin on display, copied from its store entry.
    /// </summary>
    string nameOfSkin;

    public void Awake()
    {
        // The close button advances through the queue rather than leaving the screen directly.
        closeButton.onClick.AddListener(ChangeStatus);
        insButton.onClick.AddListener(ShareOnInstagram);

    }

    public override void ShowScreen()
    {
        base.ShowScreen();
        // On an empty queue the image keeps whatever texture and outline colour it last had.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            skinImage.texture = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].skinSprite.texture;
            skinOutlineImage.color = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].outlineColor;
            nameOfSkin = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].name;
            // Removing after reading shows each index once: a queue of [4, 7] shows skin 4 and
            // leaves [7], the next close shows 7 and leaves [], and a further close leaves the
            // screen.
            SkinCollection.Instance.IndexList.RemoveAt(0);
        }

    }

    public void ChangeStatus()
    {

        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            skinImage.texture = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].skinSprite.texture;
            skinOutlineImage.color = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].outlineColor;
            nameOfSkin = GameManager.Instance.SkinStore.Skins[SkinCollection.Instance.IndexList[0]].name;

            SkinCollection.Instance.IndexList.RemoveAt(0);
        }

        else
        {
            // The screenshotTaken flag picks where control goes after the last skin.
            if (!GameManager.Instance.screenshotTaken)
                UIScreenController.Instance.OpenMenu();

            else
                UIScreenController.Instance.OpenScreenshot();
        }
    }

    public void ShareOnTwitter() 
    {
        // Shares only once a skin texture is on display, which the Texture2D cast relies on.
        if (skinImage.texture != null)
        {
            string shareText = "Hey! Check out #dotzio. I've got a new skin! ";
            TransportLayer.ShareMediaManager.ShareOnTwitter(shareText, Utils.StorePageURL, (Texture2D)skinImage.texture, TwitterShareType.CHOOSER);
            AnalyticUtility.SendEvent(AnalyticUtility.ShareSkinOnTwitter);
        }
    }   

    public void ShareOnFacebook()
    {
        if (skinImage.texture != null)
        {
            string shareText = "Hey! Check out #dotzio. I've got a new skin! ";
            TransportLayer.ShareMediaManager.ShareOnFacebook(shareText, Utils.StorePageURL, (Texture2D)skinImage.texture, FacebookShareType.CHOOSER);
            AnalyticUtility.SendEvent(AnalyticUtility.ShareSkinOnFacebook);
        }
    }

    public void ShareOnInstagram()
    {
        if (skinImage.texture != null)
        {
            string shareText = "Hey! Check out #dotzio. I've got a new skin! ";
            TransportLayer.ShareMediaManager.ShareOnInstagram(shareText, Utils.StorePageURL, (Texture2D)skinImage.texture, InstagramShareType.CHOOSER);
            AnalyticUtility.SendEvent(AnalyticUtility.ShareSkinOnInstagram);
            
            AppTrackingAnalyticUtility.ShareSkinEvent();
        }
    }
}
