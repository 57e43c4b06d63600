/*
 * Shares a message and an optional image to Instagram, Twitter, Facebook or a general share call
 * through static methods of an Android Java plugin, using Unity's JNI bridge. Each public method
 * follows the same Android path. It looks up the plugin class, fetches the current activity from
 * UnityPlayer, encodes any texture as a Base64 PNG string, and passes it with the message and
 * chooser text to the plugin. The share-type enum picks between a chooser call given only the app
 * package and a direct call given the package plus a named activity. The class keeps no state
 * between calls.
 */
namespace DalraVo.TransportLayer.Production
{
    using DalraVo.SDK;
    using DalraVo.TransportLayer;
    using UnityEngine;

    public class ShareMediaManager : IShareMediaManager
    {
        public ShareMediaManager()
        {
            // Nothing to do.
        }

        /// <summary>
        /// CHOOSER is the default, and the texture is optional; a null texture sends an empty
        /// string as the image argument.
        /// </summary>
        public void ShareOnInstagram(string chooseText, string message, Texture2D texture = null, InstagramShareType instagramShareType = InstagramShareType.CHOOSER)
        {
            // AndroidJavaClass and AndroidJavaObject only work on an Android player, so all JNI
            // calls stay inside this platform check.
            if (Application.platform == RuntimePlatform.Android)
            {
                // The plugin class and the activity are looked up anew on every call rather than
                // cached, so nothing carries over between shares.
                AndroidJavaClass sharePluginClass = new AndroidJavaClass("com.dalravo.cgshareplugin.SharePluginClass");
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                // currentActivity is the static field on Unity's player class that holds the
                // running activity; it is passed as the first argument to every plugin call.
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                // FEED and STORY both call ShareWithoutChooser and differ only in the target
                // activity class. Any other value, including CHOOSER, falls to ShareWithChooser
                // with just the package name.
                switch (instagramShareType)
                {
                    // The argument order for ShareWithoutChooser is activity, image, message,
                    // chooseText, package, activity class. CallStatic resolves the Java method
                    // from the name and these argument types, so reordering or dropping one breaks
                    // the call.
                    case InstagramShareType.FEED:
                        // EncodeToPNG needs a readable texture, and the PNG bytes are
                        // Base64-encoded so they cross the JNI bridge as one string. For example,
                        // a 300-byte PNG becomes a 400-character string, since Base64 writes 4
                        // characters for every 3 bytes, rounding up.
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.instagram.android", "com.instagram.share.handleractivity.ShareHandlerActivity");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.instagram.android", "com.instagram.share.handleractivity.ShareHandlerActivity");
                        break;

                    // Same package as FEED but the story handler activity, so only the sixth
                    // argument changes.
                    case InstagramShareType.STORY:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.instagram.android", "com.instagram.share.handleractivity.StoryShareHandlerActivity");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.instagram.android", "com.instagram.share.handleractivity.StoryShareHandlerActivity");
                        break;

                    // ShareWithChooser takes one argument fewer: there is no activity class, only
                    // the package.
                    default:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.instagram.android");
                        else
                            sharePluginClass.CallStatic("ShareWithChooser", activity, string.Empty, message, chooseText, "com.instagram.android");
                        break;
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }

        /// <summary>
        /// Mirrors ShareOnInstagram for the Twitter package. TWEET targets the composer activity,
        /// DM targets the direct-message activity, and any other value takes the chooser path.
        /// </summary>
        public void ShareOnTwitter(string chooseText, string message, Texture2D texture = null, TwitterShareType twitterShareType = TwitterShareType.CHOOSER)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass sharePluginClass = new AndroidJavaClass("com.dalravo.cgshareplugin.SharePluginClass");
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                switch (twitterShareType)
                {
                    case TwitterShareType.TWEET:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.twitter.android", "com.twitter.composer.ComposerActivity");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.twitter.android", "com.twitter.composer.ComposerActivity");
                        break;

                    case TwitterShareType.DM:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.twitter.android", "com.twitter.app.dm.DMActivity");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.twitter.android", "com.twitter.app.dm.DMActivity");
                        break;

                    default:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.twitter.android");
                        else
                            sharePluginClass.CallStatic("ShareWithChooser", activity, string.Empty, message, chooseText, "com.twitter.android");
                        break;
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }

        /// <summary>
        /// Same pattern for the Facebook package. POST targets the implicit share intent alias and
        /// STORY targets the camera share activity, both through ShareWithoutChooser.
        /// </summary>
        public void ShareOnFacebook(string chooseText, string message, Texture2D texture = null, FacebookShareType facebookShareType = FacebookShareType.CHOOSER)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass sharePluginClass = new AndroidJavaClass("com.dalravo.cgshareplugin.SharePluginClass");
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                switch (facebookShareType)
                {
                    case FacebookShareType.POST:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.facebook.katana", "com.facebook.composer.shareintent.ImplicitShareIntentHandlerDefaultAlias");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.facebook.katana", "com.facebook.composer.shareintent.ImplicitShareIntentHandlerDefaultAlias");
                        break;

                    case FacebookShareType.STORY:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.facebook.katana", "com.facebook.inspiration.shortcut.InspirationCameraExternalShareActivityTestA");
                        else
                            sharePluginClass.CallStatic("ShareWithoutChooser", activity, string.Empty, message, chooseText, "com.facebook.katana", "com.facebook.inspiration.shortcut.InspirationCameraExternalShareActivityTestA");
                        break;

                    // CHOOSER and any unlisted FacebookShareType value land here.
                    default:
                        if (texture != null)
                            sharePluginClass.CallStatic("ShareWithChooser", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText, "com.facebook.katana");
                        else
                            sharePluginClass.CallStatic("ShareWithChooser", activity, string.Empty, message, chooseText, "com.facebook.katana");
                        break;
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }

        /// <summary>
        /// Has no share-type switch and passes no package. It calls the plugin's NativeShare with
        /// four arguments: activity, image, message, chooseText.
        /// </summary>
        public void NativeShare(string chooseText, string message, Texture2D texture = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass sharePluginClass = new AndroidJavaClass("com.dalravo.cgshareplugin.SharePluginClass");
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                // A null texture sends string.Empty rather than null, so the plugin always
                // receives a non-null string for the image.
                if (texture != null)
                    sharePluginClass.CallStatic("NativeShare", activity, System.Convert.ToBase64String(texture.EncodeToPNG()), message, chooseText);
                else
                    sharePluginClass.CallStatic("NativeShare", activity, string.Empty, message, chooseText);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }
    }
}
