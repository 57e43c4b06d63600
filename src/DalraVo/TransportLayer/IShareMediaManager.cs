/*
 * Sharing contract with one method for each of three social networks plus a native share sheet.
 * Each takes a chooser text and a message, with an optional texture that defaults to null. The
 * network methods also take a share type that defaults to CHOOSER.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    public interface IShareMediaManager
    {
        void ShareOnInstagram(string chooseText, string message, Texture2D texture = null, InstagramShareType instagramShareType = InstagramShareType.CHOOSER);

        void ShareOnTwitter(string chooseText, string message, Texture2D texture = null, TwitterShareType twitterShareType = TwitterShareType.CHOOSER);

        void ShareOnFacebook(string chooseText, string message, Texture2D texture = null, FacebookShareType facebookShareType = FacebookShareType.CHOOSER);

        void NativeShare(string chooseText, string message, Texture2D texture = null);
    }
}
