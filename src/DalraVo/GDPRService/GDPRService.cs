/*
 * A Unity component, used as a singleton, that tracks a player's terms acceptance, privacy consent
 * and compliancy status in PlayerPrefs, keeps them in step with a remote HTTP service, and runs
 * the dialogs that ask for them. Awake reads the config, and then Initialize starts the flow: it
 * decides from the stored keys whether to fetch compliancy, which chains through CompliancyChanged
 * into CheckNewVersions for the policy and terms texts. CheckNewVersions raises OnUpdateDone, and
 * ShowDialogsIfNeeded or OpenSettings handle it once each. Static events report state changes to
 * the rest of the game, and OnUserBlockChanged marks when a modal flow starts and ends. Consent
 * answers are stored first and then posted by SendConsentInfo, which waits until the advertising
 * identifier is known.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.Text;

namespace DalraVo.GDPRService
{
    /// <summary>
    /// Expected once per scene; the serialized fields wire up the dialogs, the bundled texts and
    /// the config asset.
    /// </summary>
    public class GDPRService : MonoBehaviour
    {
        #region EVENTS

        /// <summary>
        /// Carries the new boolean state; it is shared by the consent, terms, compliancy and block
        /// notifications.
        /// </summary>
        public delegate void AcceptenceEvent(bool accepted);
        public delegate void AnalyticsEvent(string eventString);
        public delegate void Callback();

        /// <summary>
        /// Static events, so listeners subscribe without holding an instance reference.
        /// </summary>
        public static event AcceptenceEvent OnConsentChanged;
        public static event AcceptenceEvent OnTermsAcceptanceChanged;
        public static event AcceptenceEvent OnUserCompliancyChanged;
        /// <summary>
        /// Raised with true when a modal flow begins and with false when it finishes, so listeners
        /// can pause input in between.
        /// </summary>
        public static event AcceptenceEvent OnUserBlockChanged;
        /// <summary>
        /// Receives the string constants below and the formatted network error strings.
        /// </summary>
        public static event AnalyticsEvent OnAnalyticsEvent;

        #endregion

        #region FIELDS
        
        /// <summary>
        /// Set by the first Awake and returned by GetInstance.
        /// </summary>
        private static GDPRService instance = null;
        /// <summary>
        /// Version hash sent to the server until a newer PRIVACY_HASH has been stored.
        /// </summary>
        [SerializeField] private string privacyPolicyHash = null; 
        /// <summary>
        /// Bundled texts shown until server content has been saved under TERMS_CONTENT or
        /// PRIVACY_CONTENT.
        /// </summary>
        [SerializeField] private TextAsset termsOfUse = null; 
        [SerializeField] private TextAsset privacyPolicy = null; 
        [SerializeField] private TextAsset consentInformation = null;
        /// <summary>
        /// PlayerPrefs keys. COMPLIANT holds 0 or 1, and the key only exists after a successful
        /// compliancy reply.
        /// </summary>
        private const string COMPLIANT = "GDPR_COMPLAINT";
        private const string TERMS_ACCEPTENCE = "GDPR_TERMS_ACCEPTED";
        private const string TERMS_CONTENT = "GDPR_TERMS_CONTENT";
        private const string TERMS_HASH = "GDPR_HASH_TERMS";
        /// <summary>
        /// PRIVACY_CONSENT holds -1 for unanswered or reset, 0 for denied and 1 for given.
        /// </summary>
        private const string PRIVACY_CONSENT = "GDPR_PRIVACY_CONSENT";
        private const string PRIVACY_CONTENT = "GDPR_PRIVACY_CONTENT";
        private const string PRIVACY_HASH = "GDPR_HASH_PRVICAY";
        /// <summary>
        /// PRIVACY_CONSENT_SENT holds 0 while a consent post is pending and 1 once it has been
        /// sent; a missing key means nothing was ever queued.
        /// </summary>
        private const string PRIVACY_CONSENT_SENT = "GDPR_PRIVACY_CONSENT_SENT";
        /// <summary>
        /// LAST_UPDATE stores milliseconds since the Unix epoch as a string.
        /// </summary>
        private const string LAST_UPDATE = "GDPR_LASTUPDATE";
        private const string AID = "GDPR_ADID";
        private const string ROOT_URL = "https://gdpr.studio.example"; 
        private const string API_URL = ROOT_URL + "/v1";
        /// <summary>
        /// Each endpoint takes the API key as a query parameter; the privacy and terms calls also
        /// append a version.
        /// </summary>
        private const string COMPLIANCY_URL = API_URL + "?api_key="; 
        private const string PRIVACY_URL = API_URL + "/privacy?api_key="; 
        private const string TERMS_URL = API_URL + "/terms?api_key="; 
        private const string CONSENT_URL = API_URL + "/consent?api_key="; 
        private const string INFO_URL = API_URL + "/info?api_key="; 
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// API_KEY and the three timeouts are overwritten in Awake from gdprConfig; the timeouts
        /// are in seconds, as UnityWebRequest.timeout expects.
        /// </summary>
        private string API_KEY = null; 
        private int compliancyTimeout = 1;
        private int updateTimeout = 2;
        private int minimumTimeout = 10; 
        /// <summary>
        /// Set when the compliancy request fails, so that CheckNewVersions skips the network and
        /// only reports that it is done.
        /// </summary>
        private bool compliancyCheckFailed = false;
        /// <summary>
        /// Stays null until the identifier callback runs, and becomes "NA" when no identifier is
        /// available; the send coroutines wait until it is non-null.
        /// </summary>
        private string advertisingId = null;
        /// <summary>
        /// Stops a second SendConsentInfo from running while one is in flight.
        /// </summary>
        private bool sendingConsent = false;

        #region Analytics Events

        /// <summary>
        /// Names reported through OnAnalyticsEvent.
        /// </summary>
        private static string Event_DialogSettings = "UI_Dialog_Settings";
        private static string Event_DialogDeleteData = "UI_Dialog_DeleteData";
        private static string Event_DialogRequestData = "UI_Dialog_RequestData";
        private static string Event_DialogChangeConsent = "UI_Dialog_ChangeConsent";
        private static string Event_DialogTerms = "UI_Dialog_Terms";
        private static string Event_DialogPolicy = "UI_Dialog_Policy";
        private static string Event_DialogError = "UI_Dialog_Error";
        private static string Event_Update_Policy = "Update_Policy";
        private static string Event_Update_Terms = "Update_Terms";
        private static string Event_Update_Compliancy = "Update_Compliancy";
        private static string Event_Terms_Updated = "Terms_Updated";
        private static string Event_TermsAccepted = "Terms_Accepted";
        private static string Event_Policy_Updated = "Policy_Updated";
        private static string Event_ConsentGiven = "Consent_Given";
        private static string Event_ConsentNotGiven = "Consent_NotGiven";
        private static string Event_ConsentChange_Given = "ConsentChange_Given";
        private static string Event_ConsentChange_NotGiven = "ConsentChange_NotGiven";
        private static string Event_Compliancy_Compliant = "Compliancy_Compliant";
        private static string Event_Compliancy_NotCompliant = "Compliancy_NotCompliant";
        private static string Event_Compliancy_Changed= "Compliancy_Changed";
        private static string Event_ADID_NA = "ADID_NA";
        private static string Event_ADID_Changed = "ADID_Changed";

        #endregion

        #region Dialog Messages

        /// <summary>
        /// One shared dialog shows both the terms and the consent prompt; smallDialog shows errors.
        /// </summary>
        [SerializeField] private SimpleDialog dialog = null;
        [SerializeField] private SimpleDialog smallDialog = null;
        [SerializeField] private MultiTabDialog settingsDialog = null;
        [SerializeField] private FormDialog dataRequestDialog = null;
        [SerializeField] private ToggleDialog toggleDialog = null;
        
        #endregion

        #region Misc

        /// <summary>
        /// Optional overlay that the Loading property toggles.
        /// </summary>
        [SerializeField] private RectTransform loadingOverlay = null;
        
        #endregion
        
        #region Config
        
        /// <summary>
        /// Must be assigned, because Awake reads its fields without a null check.
        /// </summary>
        [SerializeField] private GDPRConfig gdprConfig = null;

        #endregion
        
        #endregion

        #region INITIALIZE

        /// <summary>
        /// Raised once by every path through CheckNewVersions; handlers such as ShowDialogsIfNeeded
        /// and OpenSettings unsubscribe themselves, so each handles a single update.
        /// </summary>
        public static event Callback OnUpdateDone;
        /// <summary>
        /// Write-only; it does nothing when no overlay is assigned.
        /// </summary>
        private bool Loading
        {
            set
            {
                if (loadingOverlay != null)
                {
                    loadingOverlay.gameObject.SetActive(value);
                }
            }
        }
        
        /// <summary>
        /// The first instance becomes the singleton and a later duplicate component is destroyed.
        /// The config values are then copied onto this object.
        /// </summary>
        private void Awake()
        {
            if (instance == null) // singleton structuring
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }

            API_KEY = gdprConfig.apiKey;
            compliancyTimeout = gdprConfig.compliancyTimeout;
            minimumTimeout = gdprConfig.minimumTimeout;
            updateTimeout = gdprConfig.updateTimeout;
        }

        /// <summary>
        /// Returns null until some Awake has run.
        /// </summary>
        public static GDPRService GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Entry point for the whole flow. Reset comes first, so calling this again stops earlier
        /// coroutines and hides any open dialog.
        /// </summary>
        public void Initialize()
        {
            Reset();
            Loading = false;
            
            if (settingsDialog != null)
            {
                settingsDialog.Initialize();
            }

            // The default of -1 means nothing was queued; only 0, a stored but unsent answer,
            // triggers a resend.
            if (PlayerPrefs.GetInt(PRIVACY_CONSENT_SENT, -1) == 0)
            {
                StartCoroutine(SendConsentInfo());
            }
            
            // A false return means the platform cannot supply an identifier. The id is then "NA",
            // and consent is granted at once if the terms are already accepted, because no consent
            // dialog is shown for "NA".
            if (!Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingIdentifierCallback))
            {
                advertisingId = "NA";
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_ADID_NA);
                }

                if (PlayerPrefs.GetInt(TERMS_ACCEPTENCE, 0) == 1)
                {
                    OnConsentGiven();
                }
            }


            // Only CheckIfUserGDPRCompliant writes COMPLIANT in this class, and it stamps
            // LAST_UPDATE right afterwards, so both keys exist together.
            if (PlayerPrefs.HasKey(COMPLIANT))
            {
                if (OnUserCompliancyChanged != null)
                {
                    OnUserCompliancyChanged(IsCompliant());
                }

                // A known-compliant player sees any pending dialogs straight away from the stored
                // texts, while any refresh below runs without reopening them.
                if (PlayerPrefs.GetInt(COMPLIANT, 0) == 1)
                {
                    ShowDialogsIfNeeded();
                }

                // 604800000 ms is 7 × 24 × 3600 × 1000, one week. For example, stored
                // 1,000,000,000,000 and now 1,000,700,000,000 give 700,000,000, which is more than
                // a week, so a refresh runs.
                if (GetUTCTimeAsMilliseconds() - Convert.ToInt64(PlayerPrefs.GetString(LAST_UPDATE)) > 604800000)
                {
                    // A player stored as not compliant is checked again; CompliancyChanged is
                    // hooked once so that a compliant answer goes on to fetch the texts.
                    if (PlayerPrefs.GetInt(COMPLIANT) == 0)
                    {
                        OnUserCompliancyChanged += CompliancyChanged;
                        StartCoroutine(CheckIfUserGDPRCompliant());
                    }
                    else
                    {
                        // A compliant player gets a background refresh with updateTimeout.
                        // ShowDialogsIfNeeded is not subscribed, so new texts take effect at the
                        // next launch or settings view.
                        if (OnUserCompliancyChanged != null)
                        {
                            OnUserCompliancyChanged(IsCompliant());
                        }
                        StartCoroutine(CheckNewVersions(true));
                    }
                }
            }
            else
            {
                // First run with no stored status. The game is blocked behind the overlay while
                // the chain runs: compliancy, then CompliancyChanged, then CheckNewVersions, then
                // OnUpdateDone, then ShowDialogsIfNeeded.
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(true);
                }

                Loading = true;
                
                OnUserCompliancyChanged += CompliancyChanged;
                
                OnUpdateDone += ShowDialogsIfNeeded;
                StartCoroutine(CheckIfUserGDPRCompliant());
            }
        }

        /// <summary>
        /// Stops every coroutine on this component, hides each assigned dialog and releases the
        /// block, so a fresh Initialize starts from a quiet state.
        /// </summary>
        private void Reset()
        {
            StopAllCoroutines();
            
            if (dialog != null)
            {
                dialog.Hide();
            }
            
            if (smallDialog != null)
            {
                smallDialog.Hide();
            }
            
            if (dataRequestDialog != null)
            {
                dataRequestDialog.Hide();
            }
            
            if (toggleDialog != null)
            {
                toggleDialog.Hide();
            }
            
            if (settingsDialog != null)
            {
                settingsDialog.Hide();
            }

            Loading = false;
            
            if (OnUserBlockChanged != null)
            {
                OnUserBlockChanged(false);
            }
        }

        /// <summary>
        /// GETs the compliancy flag and stores it. OnUserCompliancyChanged is raised after a parsed
        /// reply, a parse error or a failed request; a 200 reply whose status fails the check
        /// raises nothing. LAST_UPDATE is stamped at the end in every case.
        /// </summary>
        private IEnumerator CheckIfUserGDPRCompliant()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_Update_Compliancy);
            }
            
            UnityWebRequest request = new UnityWebRequest(COMPLIANCY_URL + API_KEY, UnityWebRequest.kHttpVerbGET);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            // In seconds; this uses the compliancy timeout from the config.
            request.timeout = compliancyTimeout;
            // Yielding the send operation resumes the coroutine once the request completes or
            // times out.
            yield return request.Send();

            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("GDPR - " + request.error);
            }
            
            if (request.responseCode == 200 && !request.isNetworkError)
            {
                // Cleared so that the next CheckNewVersions goes to the network.
                compliancyCheckFailed = false;
                try
                {
                    GDPRResponse response = JsonUtility.FromJson<GDPRResponse>(request.downloadHandler.text);

                    // Accepts a status whose hundreds digit is 0. For example, 42 gives 0 and is
                    // accepted, 200 gives 2 and is ignored, and 1050 gives 10 % 10 = 0 and is
                    // accepted.
                    if (response.status / 100 % 10 == 0)
                    {
                        SetCompliancy(response.data.gdpr_compliant);
                        
                        if (OnUserCompliancyChanged != null)
                        {
                            OnUserCompliancyChanged(IsCompliant());
                        }
                    }
                }
                catch (Exception e)
                {
                    // On malformed JSON the stored value, or false when none is stored, is
                    // broadcast again.
                    Debug.LogWarning("GDPR - " + e.Message);
                    
                    if (OnUserCompliancyChanged != null)
                    {
                        OnUserCompliancyChanged(IsCompliant());
                    }
                }
            }
            else
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(GetNetworkErrorEventString("Check_Compliancy", request.responseCode, request.isNetworkError, request.error));
                }

                // Makes CheckNewVersions skip its requests; the stored compliancy is still
                // broadcast.
                compliancyCheckFailed = true;
                
                if (OnUserCompliancyChanged != null)
                {
                    OnUserCompliancyChanged(IsCompliant());
                }
            }
            
            PlayerPrefs.SetString(LAST_UPDATE, GetUTCTimeAsMilliseconds().ToString());
        }

        /// <summary>
        /// Fetches the privacy policy and then the terms, each time sending the stored hash as the
        /// version. When the server reports is_modified, the new hash and text are stored and the
        /// player's earlier answer is reset. The timeout is updateTimeout in background mode and
        /// minimumTimeout otherwise. A failed request ends the coroutine early, but OnUpdateDone is
        /// still raised.
        /// </summary>
        private IEnumerator CheckNewVersions(bool background = false)
        {
            if (compliancyCheckFailed)
            {
                if (OnUpdateDone != null)
                {
                    OnUpdateDone();
                }
                
                yield break; 
            }
            
            int timeout;
            
            if (background)
            {
                timeout = updateTimeout;
            }
            else
            {
                timeout = minimumTimeout;
            }

            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_Update_Policy);
            }
            
            // Falls back to the serialized hash when no server hash has been stored yet.
            UnityWebRequest request = new UnityWebRequest(PRIVACY_URL + API_KEY + "&version=" + PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash), UnityWebRequest.kHttpVerbGET);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = timeout;
            yield return request.Send();

            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("GDPR - " + request.error);
            }
            
            if (request.responseCode == 200 && !request.isNetworkError)
            {
                try
                {
                    GDPRResponse response = JsonUtility.FromJson<GDPRResponse>(request.downloadHandler.text);

                    if (response.status/100%10 == 0 && response.data.is_modified)
                    {
                        if (OnAnalyticsEvent != null)
                        {
                            OnAnalyticsEvent(Event_Policy_Updated);
                        }

                        // Resetting consent to -1 makes ShowDialogsIfNeeded ask again for the new
                        // policy.
                        PlayerPrefs.SetInt(PRIVACY_CONSENT, -1);
                        PlayerPrefs.SetString(PRIVACY_HASH, response.data.hash);
                        PlayerPrefs.SetString(PRIVACY_CONTENT, response.data.content);
                    }
                }
                catch (Exception e)
                {
                    // A parse failure is only logged; the terms request still follows.
                    Debug.LogWarning("GDPR - " + e.Message);
                }
            }
            else
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(GetNetworkErrorEventString("Check_Policy", request.responseCode, request.isNetworkError, request.error));
                }
                
                if (OnUpdateDone != null)
                {
                    OnUpdateDone();
                }
                
                yield break;
            }

            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_Update_Terms);
            }
            
            // The terms request runs only if the policy request returned 200.
            request = new UnityWebRequest(TERMS_URL + API_KEY + "&version=" + PlayerPrefs.GetString(TERMS_HASH), UnityWebRequest.kHttpVerbGET);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = timeout;
            yield return request.Send();
            
            if (request.responseCode == 200 && !request.isNetworkError)
            {
                try
                {
                    GDPRResponse response = JsonUtility.FromJson<GDPRResponse>(request.downloadHandler.text);

                    if (response.status/100%10 == 0 && response.data.is_modified)
                    {
                        if (OnAnalyticsEvent != null)
                        {
                            OnAnalyticsEvent(Event_Terms_Updated);
                        }

                        // Acceptance drops to 0, so the terms dialog reappears, and listeners
                        // learn of it at once.
                        PlayerPrefs.SetInt(TERMS_ACCEPTENCE, 0);
                        if (OnTermsAcceptanceChanged != null)
                        {
                            OnTermsAcceptanceChanged(false);
                        }
                        PlayerPrefs.SetString(TERMS_HASH, response.data.hash);    
                        PlayerPrefs.SetString(TERMS_CONTENT, response.data.content);
                        
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GDPR - " + e.Message);
                }
            }
            else
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(GetNetworkErrorEventString("Check_Terms", request.responseCode, request.isNetworkError, request.error));
                }
                
                if (OnUpdateDone != null)
                {
                    OnUpdateDone();
                }
                yield break;
            }

            // Stamped only when both requests returned 200.
            PlayerPrefs.SetString(LAST_UPDATE, GetUTCTimeAsMilliseconds().ToString());
            
            if (OnUpdateDone != null)
            {
                OnUpdateDone();
            }

        }

        /// <summary>
        /// Asks for whatever is missing, in a fixed order: terms first, then consent. When neither
        /// is missing it broadcasts the current consent and releases the block. It removes itself
        /// from OnUpdateDone, so a chained update shows the dialogs only once.
        /// </summary>
        public void ShowDialogsIfNeeded()
        {
            OnUpdateDone -= ShowDialogsIfNeeded;
            
            if (OnUserBlockChanged != null)
            {
                OnUserBlockChanged(true);
            }
            
            // A missing key counts as not accepted.
            if (PlayerPrefs.GetInt(TERMS_ACCEPTENCE, 0) == 0)
            {
                ShowTermsDialog();
            }
            else if (PlayerPrefs.GetInt(PRIVACY_CONSENT, -1) == -1)
            {
                ShowConsentDialog();
            }
            else
            {
                if (OnConsentChanged != null)
                {
                    OnConsentChanged(IsConsentGiven());
                }
                
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            }

            Loading = false;
        }

        /// <summary>
        /// Without an advertising identifier, consent is granted silently and no dialog is shown.
        /// </summary>
        private void ShowConsentDialog()
        {
            if ("NA".Equals(advertisingId))
            {
                OnConsentGiven();
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
                
                return;
            }
            
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogPolicy);
            }
            
            dialog.SetPositiveTitle("Accept");
            dialog.SetNegativeTitle("Deny");
            dialog.SetTitle("Privacy Policy");
            dialog.SetContent(GetPrivacyContent());
            // Not cancelable, so the player has to pick Accept or Deny; both listeners release the
            // block.
            dialog.SetCancelable(false);
            dialog.ActivateNegativeButton(true);
            dialog.AddOnPositiveListener(OnConsentGiven);
            dialog.AddOnPositiveListener(() =>
            {
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            });
            dialog.AddOnNegativeListener(() =>
            {
                OnConsentNotGiven();
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            });
            
            dialog.Show();
        }

        /// <summary>
        /// Only acceptance has a listener here; OnTermsAccepted then moves on to consent or
        /// releases the block.
        /// </summary>
        private void ShowTermsDialog()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogTerms);
            }
            
            dialog.SetPositiveTitle("Accept");
            dialog.SetNegativeTitle("Deny");
            dialog.SetTitle("Terms Of Use");
            dialog.SetContent(GetTermsContent());
            dialog.SetCancelable(false);
            dialog.AddOnPositiveListener(OnTermsAccepted);
            
            dialog.Show();
        }

        /// <summary>
        /// Stores acceptance and then continues the same order as ShowDialogsIfNeeded: it asks for
        /// consent if that is unanswered, and otherwise releases the block.
        /// </summary>
        private void OnTermsAccepted()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_TermsAccepted);
            }
            
            PlayerPrefs.SetInt(TERMS_ACCEPTENCE, 1);
            if (OnTermsAcceptanceChanged != null)
            {
                OnTermsAcceptanceChanged(true);
            }

            if (PlayerPrefs.GetInt(PRIVACY_CONSENT, -1) == -1)
            {
                ShowConsentDialog();
            }
            else
            {
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            }
        }

        /// <summary>
        /// Parameterless wrappers so that SetConsent can be registered as a dialog listener.
        /// </summary>
        private void OnConsentGiven()
        {
            SetConsent(true);
        }

        private void OnConsentNotGiven()
        {
            SetConsent(false);
        }

        #endregion

        #region WEB REQUESTS & RESPONSES

        /// <summary>
        /// Posts the stored consent together with the advertising identifier, policy hash and
        /// platform. PRIVACY_CONSENT_SENT becomes 1 only on a 200 reply or in the "NA" case, and
        /// otherwise stays 0 so that the next Initialize retries.
        /// </summary>
        private IEnumerator SendConsentInfo()
        {
            if (sendingConsent)
            {
                yield break;
            }

            sendingConsent = true;

            UnityWebRequest request = new UnityWebRequest(CONSENT_URL + API_KEY, UnityWebRequest.kHttpVerbPOST);
            string platform = Application.platform.ToString();
            
            if (advertisingId == null)
            {
                // WaitUntil checks the condition each frame until the identifier callback has set
                // a value.
                yield return new WaitUntil(() => advertisingId != null);
            }
            
            if (advertisingId.Equals("NA"))
            {
                // With no identifier nothing is posted; consent is recorded as given and marked as
                // sent.
                PlayerPrefs.SetInt(PRIVACY_CONSENT, 1);
                PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 1);
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    // Holds the post until some network is reachable, however long that takes.
                    yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
                }

                string activities = string.Empty;

                // "all" when consent is given and an empty list otherwise.
                if (IsConsentGiven())
                {
                    activities = "all";
                }
                
                GDPRRequest requestData = new GDPRRequest(advertisingId, platform, PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash), string.Empty, activities);
                byte[] dataBytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(requestData));
                request.uploadHandler = new UploadHandlerRaw(dataBytes);
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");
                request.timeout = updateTimeout;
                yield return request.Send();
            
                if (request.responseCode == 200)
                {
                    PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 1);
                }
                else
                {
                    if (OnAnalyticsEvent != null)
                    {
                        OnAnalyticsEvent(GetNetworkErrorEventString("Compliancy", request.responseCode, request.isNetworkError, request.error));
                    }
                }
            }

            sendingConsent = false;
        }

        /// <summary>
        /// Trims the email, shows the error dialog for an empty address, and otherwise POSTs it
        /// with the identifier to the info endpoint. A failure shows the error dialog; success
        /// shows nothing. The overlay covers the whole call.
        /// </summary>
        private IEnumerator SendInfoRequest(string email)
        {
            Loading = true;
            
            email = email.Trim();
            
            if (email == null || email == string.Empty)
            {
                ShowErrorDialog();
                Loading = false;
                yield break;
            }
            
            UnityWebRequest request = new UnityWebRequest(INFO_URL + API_KEY, UnityWebRequest.kHttpVerbPOST);
            string platform = Application.platform.ToString();
            
            if (advertisingId == null)
            {
                yield return new WaitUntil(() => advertisingId != null);
            }
            
            GDPRRequest requestData = new GDPRRequest(advertisingId, platform, PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash), email, null);
            byte[] dataBytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(requestData));
            request.uploadHandler = new UploadHandlerRaw(dataBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = updateTimeout;
            yield return request.Send();
            
            if (request.responseCode != 200 || request.isNetworkError)
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(GetNetworkErrorEventString("Compliancy", request.responseCode, request.isNetworkError, request.error));
                }
                
                ShowErrorDialog();
            }
            
            Loading = false;
        }
        
        /// <summary>
        /// Same shape as SendInfoRequest but sends a DELETE to the info endpoint with a JSON body.
        /// On a 200 reply with no network error it raises OnDeleteRequest so that listeners can
        /// react.
        /// </summary>
        private IEnumerator SendDeleteInfoRequest(string email)
        {
            Loading = true;
            
            email = email.Trim();
            
            if (email == null || email == string.Empty)
            {
                ShowErrorDialog();
                Loading = false;
                yield break;
            }
            
            UnityWebRequest request = new UnityWebRequest(INFO_URL + API_KEY, UnityWebRequest.kHttpVerbDELETE);
            string platform = Application.platform.ToString();
            
            if (advertisingId == null)
            {
                yield return new WaitUntil(() => advertisingId != null);
            }
            
            GDPRRequest requestData = new GDPRRequest(advertisingId, platform, PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash), email, null);
            byte[] dataBytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(requestData));
            request.uploadHandler = new UploadHandlerRaw(dataBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = updateTimeout;
            yield return request.Send();
            
            if (request.responseCode == 200 && !request.isNetworkError)
            {
                if (OnDeleteRequest != null)
                {
                    OnDeleteRequest();
                }
            }
            else
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(GetNetworkErrorEventString("Compliancy", request.responseCode, request.isNetworkError, request.error));
                }
                
                ShowErrorDialog();
            }
            
            Loading = false;
        }

        /// <summary>
        /// One-shot handler that removes itself. A compliant answer continues to CheckNewVersions
        /// with minimumTimeout. Any other answer drops the pending ShowDialogsIfNeeded, hides the
        /// overlay and releases the block, so a non-compliant player sees no prompts.
        /// </summary>
        private void CompliancyChanged(bool compliant)
        {
            OnUserCompliancyChanged -= CompliancyChanged;
            
            if (compliant)
            {
                StartCoroutine(CheckNewVersions());
            }
            else
            {
                OnUpdateDone -= ShowDialogsIfNeeded;
                Loading = false;
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            }
        }

        #endregion

        #region SETTINGS

        /// <summary>
        /// Raised only after the server accepts a delete request.
        /// </summary>
        public static event Callback OnDeleteRequest;

        /// <summary>
        /// Refreshes the texts before opening settings, so the tabs show current content. It does
        /// nothing when no settings dialog is assigned.
        /// </summary>
        public void ShowSettings()
        {
            if (settingsDialog == null)
            {
                return;
            }
            
            // OpenSettings runs once CheckNewVersions raises OnUpdateDone, even when the refresh
            // fails.
            OnUpdateDone += OpenSettings;

            if (OnUserBlockChanged != null)
            {
                OnUserBlockChanged(true);
            }
            
            Loading = true;
            
            StartCoroutine(CheckNewVersions());
        }
        
        /// <summary>
        /// One-shot handler. It puts the privacy text in tab 0 and the terms in tab 1, and wires
        /// the three actions. Auto-hide is off, so settings stay open behind the sub-dialogs; only
        /// closing it releases the block.
        /// </summary>
        private void OpenSettings()
        {
            OnUpdateDone -= OpenSettings;
            
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogSettings);
            }
            
            settingsDialog.SetTitle("Example Studio");
            settingsDialog.SetContent(0, GetPrivacyContent());
            settingsDialog.SetContent(1, GetTermsContent());
            settingsDialog.SetTabTitle(0, "Privacy Policy");
            settingsDialog.SetTabTitle(1, "Terms of Use");
            settingsDialog.SetPositiveTitle("Request My Data");
            settingsDialog.SetNegativeTitle("Delete My Data");
            settingsDialog.SetNeutralTitle("Change Consent Status");
            settingsDialog.AddOnPositiveListener(RequestData);
            settingsDialog.AddOnNegativeListener(DeleteData);
            settingsDialog.AddOnNeutralListener(ChangeConsent);
            settingsDialog.AddOnCloseListener(() =>
            {
                if (OnUserBlockChanged != null)
                {
                    OnUserBlockChanged(false);
                }
            });
            settingsDialog.SetCancelable(false);
            settingsDialog.SetAutoHide(false);
            settingsDialog.ActivateNegativeButton(true);

            // Consent cannot be changed without an identifier, or for a player who is not stored
            // as compliant.
            if ("NA".Equals(advertisingId) || !IsCompliant())
            {
                settingsDialog.ActivateNeutralButton(false);
            }
            
            settingsDialog.Show();
            Loading = false;
        }

        /// <summary>
        /// Clears the form, then sends the entered email as a data request when the player presses
        /// Send.
        /// </summary>
        private void RequestData()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogRequestData);
            }
            
            dataRequestDialog.Clear();
            dataRequestDialog.SetTitle("Request My Data");
            dataRequestDialog.SetPositiveTitle("Send");
            dataRequestDialog.SetNegativeTitle("Cancel");
            dataRequestDialog.SetContent("Please enter your email address below to view your data. We will send your data to this email address as soon as possible.");
            dataRequestDialog.SetCancelable(true);
            dataRequestDialog.ActivateNegativeButton(true);
            dataRequestDialog.AddOnPositiveListener(() =>
            {
                StartCoroutine(SendInfoRequest(dataRequestDialog.GetData()));
            });
            
            dataRequestDialog.Show();
        }
        
        /// <summary>
        /// The buttons are swapped here: the positive button is Cancel, and the negative button,
        /// Delete, starts the delete request.
        /// </summary>
        private void DeleteData()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogDeleteData);
            }
            
            dataRequestDialog.Clear();
            dataRequestDialog.SetTitle("Delete My Data");
            dataRequestDialog.SetPositiveTitle("Cancel");
            dataRequestDialog.SetNegativeTitle("Delete");
            dataRequestDialog.SetContent("Once you delete your data you will lose all progress and will no longer be able to continue your current game.\n\nPlease enter your email address below so that we can inform you once all your data is deleted.\n\n<b>Are you sure you want to delete your data?</b>");
            dataRequestDialog.SetCancelable(true);
            dataRequestDialog.ActivateNegativeButton(true);
            dataRequestDialog.AddOnNegativeListener(() =>
            {
                StartCoroutine(SendDeleteInfoRequest(dataRequestDialog.GetData()));
            });
            
            dataRequestDialog.Show();
        }

        /// <summary>
        /// The toggle starts at the stored consent. Close applies its value, and SetConsent returns
        /// early when the value is unchanged.
        /// </summary>
        private void ChangeConsent()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogChangeConsent);
            }
            
            toggleDialog.SetTitle("Change Consent Status");
            toggleDialog.SetPositiveTitle("Close");
            toggleDialog.SetContent(GetConsentInformationContent());
            toggleDialog.SetCancelable(false);
            toggleDialog.ActivateToggle(true);
            toggleDialog.SetToggle(IsConsentGiven());
            toggleDialog.ActivateNegativeButton(false);
            toggleDialog.AddOnPositiveListener(() =>
            {
                SetConsent(toggleDialog.GetToggle());
            });
            
            toggleDialog.Show();
        }
        
        /// <summary>
        /// Shared failure dialog for an empty email or a failed request.
        /// </summary>
        private void ShowErrorDialog()
        {
            if (OnAnalyticsEvent != null)
            {
                OnAnalyticsEvent(Event_DialogError);
            }
            
            smallDialog.SetTitle("Something Went Wrong");
            smallDialog.SetContent("We couldn't handle your request. Please check the information you provided and your connection. Then try again.");
            smallDialog.SetPositiveTitle("Close");
            smallDialog.ActivateNegativeButton(false);
            smallDialog.SetCancelable(true);
            smallDialog.Show();
        }
        
        #endregion

        #region DATA MANAGEMENT

        /// <summary>
        /// Server text saved by CheckNewVersions wins, then the bundled asset, then an empty
        /// string.
        /// </summary>
        public string GetPrivacyContent()
        {
            if (PlayerPrefs.HasKey(PRIVACY_CONTENT))
            {
                return PlayerPrefs.GetString(PRIVACY_CONTENT);
            }
            
            if (privacyPolicy != null)
            {
                return privacyPolicy.text;
            }

            return string.Empty;
        }

        public string GetTermsContent()
        {
            if (PlayerPrefs.HasKey(TERMS_CONTENT))
            {
                return PlayerPrefs.GetString(TERMS_CONTENT);
            }
            
            if (termsOfUse != null)
            {
                return termsOfUse.text;
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Only the bundled asset is used; this text is never fetched.
        /// </summary>
        public string GetConsentInformationContent()
        {
            if (consentInformation != null)
            {
                return consentInformation.text;
            }

            return string.Empty;
        }

        /// <summary>
        /// For example, ("Check_Policy", 500, false, "x") gives "Context: Check_Policy -
        /// ResponseCode: 500 - IsError: False - Error: x".
        /// </summary>
        private string GetNetworkErrorEventString(string context, long code, bool isError, string error)
        {
            return string.Format("Context: {0} - ResponseCode: {1} - IsError: {2} - Error: {3}", context, code, isError, error);
        }

        /// <summary>
        /// Only a stored 1 counts; -1, 0 and a missing key all give false.
        /// </summary>
        public bool IsConsentGiven()
        {   
            if (PlayerPrefs.HasKey(PRIVACY_CONSENT))
            {
                return PlayerPrefs.GetInt(PRIVACY_CONSENT) == 1;
            }

            return false;
        }

        /// <summary>
        /// Only a stored 1 counts, and a missing key gives false.
        /// </summary>
        public bool IsCompliant()
        {   
            if (PlayerPrefs.HasKey(COMPLIANT))
            {
                return PlayerPrefs.GetInt(COMPLIANT) == 1;
            }

            return false;
        }

        /// <summary>
        /// Stores the answer, reports it, queues a post and notifies listeners. It returns early
        /// when the stored value already matches. A stored value that differs, including -1, is
        /// reported as a change; with no key at all it counts as a first answer. For example, -1
        /// then true gives ConsentChange_Given, while no key then true gives Consent_Given.
        /// </summary>
        private void SetConsent(bool given)
        {
            if (PlayerPrefs.HasKey(PRIVACY_CONSENT))
            {
                if (PlayerPrefs.GetInt(PRIVACY_CONSENT) == (given ? 1 : 0))
                {
                    return;
                }
            }
            
            if (given)
            {
                if (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) != 1)
                {
                    if (OnAnalyticsEvent != null)
                    {
                        OnAnalyticsEvent(Event_ConsentChange_Given);
                    }
                }
                else
                {
                    if (OnAnalyticsEvent != null)
                    {
                        OnAnalyticsEvent(Event_ConsentGiven);
                    }
                }
                
                PlayerPrefs.SetInt(PRIVACY_CONSENT, 1);
            }
            else
            {
                if (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) != 0)
                {
                    if (OnAnalyticsEvent != null)
                    {
                        OnAnalyticsEvent(Event_ConsentChange_NotGiven);
                    }
                }
                else
                {
                    if (OnAnalyticsEvent != null)
                    {
                        OnAnalyticsEvent(Event_ConsentNotGiven);
                    }
                }
                
                PlayerPrefs.SetInt(PRIVACY_CONSENT, 0);
            }
            
            // Marked pending before the post starts, so that an interrupted send is retried by the
            // next Initialize.
            PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 0);
            StartCoroutine(SendConsentInfo());
            
            Debug.Log("GDPR - Consent changed to: " + given);
            
            if (OnConsentChanged != null)
            {
                OnConsentChanged(given);
            }
        }

        /// <summary>
        /// Does nothing when the stored value already matches. A real change logs
        /// Compliancy_Changed and then the new state; the first value only logs the state.
        /// </summary>
        private void SetCompliancy(bool status)
        {
            if (PlayerPrefs.HasKey(COMPLIANT))
            {
                if (PlayerPrefs.GetInt(COMPLIANT) == (status ? 1 : 0))
                {
                    return;
                }

                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_Compliancy_Changed);
                }
            }
            
            if (status)
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_Compliancy_Compliant);        
                }
                
                PlayerPrefs.SetInt(COMPLIANT, 1);
            }
            else
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_Compliancy_NotCompliant);
                }
                
                PlayerPrefs.SetInt(COMPLIANT, 0);
            }
        }
        
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; for example, one second after the epoch gives 1000.
        /// </summary>
        private long GetUTCTimeAsMilliseconds()
        {
            return (long)DateTime.Now.ToUniversalTime().Subtract(UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Receives the platform's identifier. A null id becomes "NA" and consent is given
        /// automatically. An id that differs from the stored one resets consent so that it is asked
        /// again. The id is then stored, so a first launch only records it.
        /// </summary>
        private void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;

            if (advertisingId == null)
            {
                advertisingId = "NA";
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_ADID_NA);
                }
                
                OnConsentGiven();
            }
            else if (PlayerPrefs.HasKey(AID) && !PlayerPrefs.GetString(AID).Equals(advertisingId))
            {
                if (OnAnalyticsEvent != null)
                {
                    OnAnalyticsEvent(Event_ADID_Changed);
                }
                
                // -1 marks consent as unanswered, so ShowDialogsIfNeeded shows the consent dialog
                // again; listeners are told that consent is now off.
                PlayerPrefs.SetInt(PRIVACY_CONSENT, -1);
                if (OnConsentChanged != null)
                {
                    OnConsentChanged(false);
                }
            }
            
            // "NA" is stored as well, so a real identifier that arrives later counts as a change
            // and resets consent.
            PlayerPrefs.SetString(AID, advertisingId);

        }

        #endregion
        
    }
}
