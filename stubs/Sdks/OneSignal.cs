// Stand-in for the OneSignal SDK: init builder, consent, subscription state and notification types; calls are printed and kept in OneSignal.Sent, and DeliverNotification/OpenNotification play the device's part.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static readonly List<string> Sent = new List<string>();

    private static OSInFocusDisplayOption displayOption = OSInFocusDisplayOption.InAppAlert;
    private static NotificationReceived receivedHandler;
    private static NotificationOpened openedHandler;
    private static bool initialized;
    private static bool consentProvided;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get { return displayOption; }
        set { displayOption = value; Log("inFocusDisplayType " + value); }
    }

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;
        public OSInFocusDisplayOption displayOption = OSInFocusDisplayOption.InAppAlert;

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            notificationReceivedDelegate = handler;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            notificationOpenedDelegate = handler;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption option)
        {
            displayOption = option;
            return this;
        }

        public void EndInit()
        {
            // EndInit only stores the handlers and the display option and marks the SDK
            // initialized; the OneSignal SDK registers the device for push here.
            receivedHandler = notificationReceivedDelegate;
            openedHandler = notificationOpenedDelegate;
            OneSignal.displayOption = displayOption;
            initialized = true;
            Log("EndInit " + appID + " " + googleProjectNumber + " inFocus=" + displayOption);
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Log("StartInit " + appID + " " + googleProjectNumber);
        return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
    }

    /// <summary>
    /// The flag is only logged, not stored; in the OneSignal SDK, requiring consent holds back
    /// initialization until UserDidProvideConsent(true), while here EndInit proceeds regardless.
    /// </summary>
    public static void SetRequiresUserPrivacyConsent(bool required) => Log("SetRequiresUserPrivacyConsent " + required);

    public static void UserDidProvideConsent(bool consent)
    {
        consentProvided = consent;
        Log("UserDidProvideConsent " + consent);
    }

    public static bool UserProvidedConsent()
    {
        Log("UserProvidedConsent " + consentProvided);
        return consentProvided;
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        Log("GetPermissionSubscriptionState");
        // Builds a fixed answer from whether EndInit has run: Authorized and subscribed with fixed
        // ids afterward, NotDetermined with null ids before. The SDK reports the device's real
        // permission and subscription.
        return new OSPermissionSubscriptionState
        {
            permissionStatus = new OSPermissionState { hasPrompted = initialized, status = initialized ? OSNotificationPermission.Authorized : OSNotificationPermission.NotDetermined },
            subscriptionStatus = new OSSubscriptionState { userSubscriptionSetting = true, userId = initialized ? "onesignal-user-1" : null, pushToken = initialized ? "push-token-1" : null, subscribed = initialized },
            emailSubscriptionStatus = new OSEmailSubscriptionState()
        };
    }

    /// <summary>
    /// Only logged; the OneSignal SDK shows the system's location permission prompt here.
    /// </summary>
    public static void PromptLocation() => Log("PromptLocation");

    public static void SetLocationShared(bool shared) => Log("SetLocationShared " + shared);

    public static void DeliverNotification(OSNotification notification)
    {
        Log("DeliverNotification " + notification.payload?.notificationID + " " + notification.payload?.title);
        receivedHandler?.Invoke(notification);
    }

    public static void OpenNotification(OSNotificationOpenedResult result)
    {
        Log("OpenNotification " + result.notification?.payload?.notificationID + " " + result.action?.type + " " + result.action?.actionID);
        openedHandler?.Invoke(result);
    }

    private static void Log(string line)
    {
        Sent.Add(line);
        Console.WriteLine("[OneSignal] " + line);
    }
}

public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized
}

public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}

public class OSEmailSubscriptionState
{
    public string emailUserId;
    public string emailAddress;
    public bool subscribed;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
    public OSEmailSubscriptionState emailSubscriptionStatus;
}

public class OSNotificationPayload
{
    public string notificationID;
    public string sound;
    public string title;
    public string body;
    public string subtitle;
    public string launchURL;
    public Dictionary<string, object> additionalData;
    public Dictionary<string, object> actionButtons;
    public bool contentAvailable;
    public int badge;
    public string smallIcon;
    public string largeIcon;
    public string bigPicture;
    public string smallIconAccentColor;
    public string ledColor;
    public int lockScreenVisibility = 1;
    public string groupKey;
    public string groupMessage;
    public string fromProjectNumber;
}

public class OSNotification
{
    public enum DisplayType
    {
        Notification,
        InAppAlert,
        None
    }

    public bool isAppInFocus;
    public bool shown;
    public bool silentNotification;
    public int androidNotificationId;
    public DisplayType displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationAction
{
    public enum ActionType
    {
        Opened,
        ActionTaken
    }

    public string actionID;
    public ActionType type;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}
