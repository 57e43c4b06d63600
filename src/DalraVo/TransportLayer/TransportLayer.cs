/*
 * Scene singleton that builds the service managers, exposes them as static properties and hands
 * each its config. Awake keeps the first instance and destroys any later duplicate. It then fills
 * each missing inspector config with a runtime ScriptableObject and constructs the managers.
 * Start, which runs after Awake, initializes ads, analytics and tracking, starts notifications on
 * later launches, and hooks the GDPR events. Other code reaches the managers through the static
 * properties, so they are null until the first instance's Awake has run.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    public class TransportLayer : MonoBehaviour
    {
        private static TransportLayer instance = null;

        [SerializeField]
        private bool isDebugMode = false;

        [Header("Configs")]
        [SerializeField]
        private MoPubAdManagerConfig moPubAdManagerConfig = null;
        [SerializeField]
        private UnityAdsManagerConfig unityAdsManagerConfig = null;
        [SerializeField]
        private AppTrackingManagerConfig appTrackingManagerConfig = null;
        [SerializeField]
        private NotificationManagerConfig notificationManagerConfig = null;
        [SerializeField]
        private RatingSystemConfig ratingSystemConfig = null;

        public static TransportLayer Instance
        {
            get { return instance; }
        }

        public static bool IsDebugMode
        {
            get { return instance != null && instance.isDebugMode; }
        }

        public static MoPubAdManagerConfig MoPubAdManagerConfig
        {
            // Needs a live instance: unlike IsDebugMode, it reads instance with no null check.
            get { return instance.moPubAdManagerConfig; }
        }

        public static IAdManager AdManager { get; private set; }

        public static IAnalyticManager AnalyticManager { get; private set; }

        public static IAppTrackingManager AppTrackingManager { get; private set; }

        public static INotificationManager NotificationManager { get; private set; }

        public static IShareMediaManager ShareMediaManager { get; private set; }

        public static INativeStore NativeStore { get; private set; }

        public static IRatingSystem RatingSystem { get; private set; }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A duplicate destroys its whole GameObject and returns before touching anything,
                // so the first instance's static managers and configs stay in place.
                Destroy(gameObject);
                return;
            }

            // Each missing config becomes a fresh instance carrying its field defaults, so no
            // manager is ever given a null config.
            if (moPubAdManagerConfig == null)
                moPubAdManagerConfig = ScriptableObject.CreateInstance<MoPubAdManagerConfig>();
            if (unityAdsManagerConfig == null)
                unityAdsManagerConfig = ScriptableObject.CreateInstance<UnityAdsManagerConfig>();
            if (appTrackingManagerConfig == null)
                appTrackingManagerConfig = ScriptableObject.CreateInstance<AppTrackingManagerConfig>();
            if (notificationManagerConfig == null)
                notificationManagerConfig = ScriptableObject.CreateInstance<NotificationManagerConfig>();
            if (ratingSystemConfig == null)
                ratingSystemConfig = ScriptableObject.CreateInstance<RatingSystemConfig>();

            // Ads use the Development implementation; every other service uses Production.
            AdManager = new Development.AdManager();
            AnalyticManager = new Production.AnalyticManager();
            AppTrackingManager = new Production.AppTrackingManager();
            NotificationManager = new Production.NotificationManager();
            ShareMediaManager = new Production.ShareMediaManager();
            NativeStore = new Production.NativeStore();
            // The rating system is the only manager given its config at construction; the others
            // receive theirs during Start.
            RatingSystem = new Production.RatingSystem(ratingSystemConfig);
        }

        private void Start()
        {
            // Start runs after Awake, so every manager exists here; both ad initializations also
            // receive this MonoBehaviour.
            AdManager.InitializeMoPub(this, moPubAdManagerConfig);
            AdManager.InitializeUnityAds(this, unityAdsManagerConfig);
            AnalyticManager.Initialize();
            AppTrackingManager.Initialize(appTrackingManagerConfig);

            // The first launch leaves this to the menu; every later launch starts notifications here.
            if (DataManager.NotificationInitializedFirstTime)
            {
                InitializeNotificationManager();
            }

            // Static handlers: a later scene's TransportLayer does not add a second listener.
            GDPRService.GDPRService.OnConsentChanged -= HandleConsentChanged;
            GDPRService.GDPRService.OnConsentChanged += HandleConsentChanged;
            GDPRService.GDPRService.OnUserCompliancyChanged -= HandleUserCompliancyChanged;
            GDPRService.GDPRService.OnUserCompliancyChanged += HandleUserCompliancyChanged;

            // The GDPR service may be absent, so it is only initialized when GetInstance returns
            // one; the handlers are attached first so they are in place for any event Initialize
            // raises.
            if (GDPRService.GDPRService.GetInstance() != null)
            {
                GDPRService.GDPRService.GetInstance().Initialize();
            }
        }

        /// <summary>
        /// Forwards both pause and resume to analytics, which relies on Awake having created
        /// AnalyticManager.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            AnalyticManager.OnApplicationPause(paused);
        }

        /// <summary>
        /// Public so code outside Start can start notifications; it uses this instance's config, so
        /// call it through Instance.
        /// </summary>
        public void InitializeNotificationManager()
        {
            NotificationManager.Initialize(notificationManagerConfig);
        }

        /// <summary>
        /// Maps GDPR consent directly onto analytics: true enables collection, false disables it.
        /// </summary>
        private static void HandleConsentChanged(bool accepted)
        {
            if (accepted)
            {
                AnalyticManager.EnableAnalytics();
            }
            else
            {
                AnalyticManager.DisableAnalytics();
            }
        }

        /// <summary>
        /// Only logs, and only when a live instance has debug mode on.
        /// </summary>
        private static void HandleUserCompliancyChanged(bool compliant)
        {
            if (IsDebugMode)
            {
                Debug.Log("GDPR - User compliancy: " + compliant);
            }
        }
    }
}
