/*
 * Wraps the OneSignal push SDK behind INotificationManager and translates between OneSignal types
 * and the SDK's CGOS types in both directions. Initialize starts OneSignal once per process,
 * guarded by a static flag. It registers this instance's two handlers, which copy each received or
 * opened notification into fresh CGOS objects and raise the matching C# event. Consent, location
 * and in-focus display calls go straight to OneSignal's static API. GetPermissionSubscriptionState
 * builds a new CGOS snapshot on each call. OneSignal can only call the handlers after Initialize
 * has registered them.
 */
namespace DalraVo.TransportLayer.Production
{
    using System;
    using DalraVo.SDK;
    using UnityEngine;

    public class NotificationManager : INotificationManager
    {
        /// <summary>
        /// Raised from the OneSignal receive callback with a CGOS copy of the notification; nothing
        /// is raised when no handler is attached.
        /// </summary>
        public event Action<CGOSNotification> OnNotificationReceived;

        /// <summary>
        /// Raised when a notification is opened, carrying CGOS copies of both the notification and
        /// the action taken.
        /// </summary>
        public event Action<CGOSNotificationOpenedResult> OnNotificationOpened;

        /// <summary>
        /// Raised synchronously inside the first successful Initialize call and never again, so
        /// handlers must be attached before calling Initialize; later subscribers are not notified.
        /// </summary>
        public event Action OnInitialized;

        private static string extraMessage;

        /// <summary>
        /// Static, so every instance shares it. Once any instance has initialized OneSignal,
        /// Initialize on any other instance only logs a warning. Only the first instance's handlers
        /// are registered, so events on the other instances never fire.
        /// </summary>
        private static bool isInitialized;

        public void Initialize(NotificationManagerConfig notificationManagerConfig)
        {
            if (!isInitialized)
            {
                extraMessage = null;

                // The builder takes appId and projectNumber straight from the config, so a null
                // config throws here before the flag is set. It registers this instance's
                // handlers, asks OneSignal not to display notifications itself while the app is in
                // focus, and EndInit completes the chain.
                OneSignal.StartInit(notificationManagerConfig.appId, notificationManagerConfig.projectNumber)
                    .HandleNotificationReceived(HandleNotificationReceived)
                    .HandleNotificationOpened(HandleNotificationOpened)
                    .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
                    .EndInit();

                // The flag is set before OnInitialized fires, so a handler that calls
                // IsInitialized sees true, and a nested Initialize call only warns.
                isInitialized = true;
                if (OnInitialized != null)
                {
                    OnInitialized();
                }
            }
            else
            {
                Debug.LogWarning("SDK already initialized.");
            }
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }

        /// <summary>
        /// Consent and location calls are direct pass-throughs to OneSignal and do not check
        /// isInitialized.
        /// </summary>
        public void SetRequiresUserPrivacyConsent(bool requiresUserPrivacyConsent)
        {
            OneSignal.SetRequiresUserPrivacyConsent(requiresUserPrivacyConsent);
        }

        public void UserDidProvideConsent(bool consentProvided)
        {
            OneSignal.UserDidProvideConsent(consentProvided);
        }

        public bool UserProvidedConsent()
        {
            return OneSignal.UserProvidedConsent();
        }

        /// <summary>
        /// The cast maps by underlying numeric value, so CGOSInFocusDisplayOption members must keep
        /// OneSignal.OSInFocusDisplayOption's numbers; an out-of-range value is passed through
        /// unchecked rather than rejected.
        /// </summary>
        public void InFocusDisplayType(CGOSInFocusDisplayOption displayOption)
        {
            OneSignal.inFocusDisplayType = (OneSignal.OSInFocusDisplayOption)displayOption;
        }

        /// <summary>
        /// Builds new CGOS objects on every call from a single OneSignal snapshot, so the returned
        /// object does not follow later changes in OneSignal's state. The permission status is cast
        /// by numeric value, like the display option.
        /// </summary>
        public CGOSPermissionSubscriptionState GetPermissionSubscriptionState()
        {
            CGOSPermissionSubscriptionState cgosPermissionSubscriptionState = new CGOSPermissionSubscriptionState();
            CGOSPermissionState cgosPermissionState = new CGOSPermissionState();
            CGOSSubscriptionState cgosSubscriptionState = new CGOSSubscriptionState();
            CGOSEmailSubscriptionState cgosEmailSubscriptionState = new CGOSEmailSubscriptionState();

            OSPermissionSubscriptionState osPermissionSubscriptionState = OneSignal.GetPermissionSubscriptionState();
            cgosPermissionState.hasPrompted = osPermissionSubscriptionState.permissionStatus.hasPrompted;
            cgosPermissionState.status = (CGOSNotificationPermission)osPermissionSubscriptionState.permissionStatus.status;

            cgosSubscriptionState.userSubscriptionSetting = osPermissionSubscriptionState.subscriptionStatus.userSubscriptionSetting;
            cgosSubscriptionState.userId = osPermissionSubscriptionState.subscriptionStatus.userId;
            cgosSubscriptionState.pushToken = osPermissionSubscriptionState.subscriptionStatus.pushToken;
            cgosSubscriptionState.subscribed = osPermissionSubscriptionState.subscriptionStatus.subscribed;

            cgosEmailSubscriptionState.emailUserId = osPermissionSubscriptionState.emailSubscriptionStatus.emailUserId;
            cgosEmailSubscriptionState.emailAddress = osPermissionSubscriptionState.emailSubscriptionStatus.emailAddress;
            cgosEmailSubscriptionState.subscribed = osPermissionSubscriptionState.emailSubscriptionStatus.subscribed;

            cgosPermissionSubscriptionState.permissionStatus = cgosPermissionState;
            cgosPermissionSubscriptionState.subscriptionStatus = cgosSubscriptionState;
            cgosPermissionSubscriptionState.emailSubscriptionStatus = cgosEmailSubscriptionState;

            return cgosPermissionSubscriptionState;
        }

        public void PromptLocation()
        {
            OneSignal.PromptLocation();
        }

        public void SetLocationShared(bool shared)
        {
            OneSignal.SetLocationShared(shared);
        }

        /// <summary>
        /// Hanlde notification received
        /// </summary>
        private void HandleNotificationReceived(OSNotification notification)
        {
            // Copies every payload field and the notification flags into new CGOS objects so event
            // subscribers never handle OneSignal types. additionalData and actionButtons are
            // assigned as they are, not rebuilt.
            CGOSNotification oSNotification = new CGOSNotification();
            CGOSNotificationPayload oSNotificationPayload = new CGOSNotificationPayload();

            oSNotificationPayload.notificationID = notification.payload.notificationID;
            oSNotificationPayload.sound = notification.payload.sound;
            oSNotificationPayload.title = notification.payload.title;
            oSNotificationPayload.body = notification.payload.body;
            oSNotificationPayload.subtitle = notification.payload.subtitle;
            oSNotificationPayload.launchURL = notification.payload.launchURL;
            oSNotificationPayload.additionalData = notification.payload.additionalData;
            oSNotificationPayload.actionButtons = notification.payload.actionButtons;
            oSNotificationPayload.contentAvailable = notification.payload.contentAvailable;
            oSNotificationPayload.badge = notification.payload.badge;
            oSNotificationPayload.smallIcon = notification.payload.smallIcon;
            oSNotificationPayload.largeIcon = notification.payload.largeIcon;
            oSNotificationPayload.bigPicture = notification.payload.bigPicture;
            oSNotificationPayload.smallIconAccentColor = notification.payload.smallIconAccentColor;
            oSNotificationPayload.ledColor = notification.payload.ledColor;
            oSNotificationPayload.lockScreenVisibility = notification.payload.lockScreenVisibility;
            oSNotificationPayload.groupKey = notification.payload.groupKey;
            oSNotificationPayload.groupMessage = notification.payload.groupMessage;
            oSNotificationPayload.fromProjectNumber = notification.payload.fromProjectNumber;

            oSNotification.isAppInFocus = notification.isAppInFocus;
            oSNotification.shown = notification.shown;
            oSNotification.silentNotification = notification.silentNotification;
            oSNotification.androidNotificationId = notification.androidNotificationId;
            // displayType is converted by numeric value, so CGOSNotification.DisplayType must
            // mirror OneSignal's numbering.
            oSNotification.displayType = (CGOSNotification.DisplayType)notification.displayType;
            oSNotification.payload = oSNotificationPayload;

            // The null check skips raising when no subscriber is attached, because invoking a null
            // delegate would throw a NullReferenceException.
            if (OnNotificationReceived != null)
            {
                OnNotificationReceived(oSNotification);
            }
        }

        /// <summary>
        /// Registered as OneSignal's opened callback in Initialize, and also public, so it can be
        /// called directly. It repeats the field copy of HandleNotificationReceived for the inner
        /// notification and then adds the action.
        /// </summary>
        public void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            CGOSNotificationOpenedResult notificationOpenedResult = new CGOSNotificationOpenedResult();
            CGOSNotificationAction notificationAction = new CGOSNotificationAction();
            CGOSNotification oSNotification = new CGOSNotification();
            CGOSNotificationPayload oSNotificationPayload = new CGOSNotificationPayload();

            oSNotificationPayload.notificationID = result.notification.payload.notificationID;
            oSNotificationPayload.sound = result.notification.payload.sound;
            oSNotificationPayload.title = result.notification.payload.title;
            oSNotificationPayload.body = result.notification.payload.body;
            oSNotificationPayload.subtitle = result.notification.payload.subtitle;
            oSNotificationPayload.launchURL = result.notification.payload.launchURL;
            oSNotificationPayload.additionalData = result.notification.payload.additionalData;
            oSNotificationPayload.actionButtons = result.notification.payload.actionButtons;
            oSNotificationPayload.contentAvailable = result.notification.payload.contentAvailable;
            oSNotificationPayload.badge = result.notification.payload.badge;
            oSNotificationPayload.smallIcon = result.notification.payload.smallIcon;
            oSNotificationPayload.largeIcon = result.notification.payload.largeIcon;
            oSNotificationPayload.bigPicture = result.notification.payload.bigPicture;
            oSNotificationPayload.smallIconAccentColor = result.notification.payload.smallIconAccentColor;
            oSNotificationPayload.ledColor = result.notification.payload.ledColor;
            oSNotificationPayload.lockScreenVisibility = result.notification.payload.lockScreenVisibility;
            oSNotificationPayload.groupKey = result.notification.payload.groupKey;
            oSNotificationPayload.groupMessage = result.notification.payload.groupMessage;
            oSNotificationPayload.fromProjectNumber = result.notification.payload.fromProjectNumber;

            oSNotification.isAppInFocus = result.notification.isAppInFocus;
            oSNotification.shown = result.notification.shown;
            oSNotification.silentNotification = result.notification.silentNotification;
            oSNotification.androidNotificationId = result.notification.androidNotificationId;
            oSNotification.displayType = (CGOSNotification.DisplayType)result.notification.displayType;
            oSNotification.payload = oSNotificationPayload;

            // actionID is copied as is, and the action type is cast by numeric value, so
            // CGOSNotificationAction.ActionType must keep OneSignal's numbering.
            notificationAction.actionID = result.action.actionID;
            notificationAction.type = (CGOSNotificationAction.ActionType)result.action.type;

            notificationOpenedResult.action = notificationAction;
            notificationOpenedResult.notification = oSNotification;

            if (OnNotificationOpened != null)
            {
                OnNotificationOpened(notificationOpenedResult);
            }
        }
    }
}
