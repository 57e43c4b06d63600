/*
 * Notification manager contract. It is initialized with a config and raises an event once ready,
 * then raises events for each notification received and each one opened. It records whether
 * privacy consent is required and whether it was given, and sets how notifications show while the
 * app has focus. It also returns permission and subscription state, and asks for or sets location
 * sharing.
 */
namespace DalraVo.TransportLayer
{
    using System;
    using DalraVo.SDK;

    public interface INotificationManager
    {
        event Action<CGOSNotification> OnNotificationReceived;

        event Action<CGOSNotificationOpenedResult> OnNotificationOpened;

        event Action OnInitialized;

        void Initialize(NotificationManagerConfig notificationManagerConfig);

        bool IsInitialized();

        void SetRequiresUserPrivacyConsent(bool requiresUserPrivacyConsent);

        void UserDidProvideConsent(bool consentProvided);

        bool UserProvidedConsent();

        void InFocusDisplayType(CGOSInFocusDisplayOption displayOption);

        CGOSPermissionSubscriptionState GetPermissionSubscriptionState();

        void PromptLocation();

        void SetLocationShared(bool shared);
    }
}
