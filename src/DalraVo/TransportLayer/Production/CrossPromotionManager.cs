/*
 * Fetches one cross-promotion ad from a remote API, loads its image, and reports a click before
 * opening the store page. Initialize must run first. It checks that the key and secret are each 32
 * characters, builds the shared metadata and action objects held in static fields, and starts the
 * asynchronous advertising-id lookup. RequestAd then runs AdRequester on the host MonoBehaviour,
 * which waits for that id and for network access, posts an AES-encrypted request, decrypts the
 * reply and, on a fill, hands the image off to DownloadImageOrLoadFromCache. The static result
 * field is the state that the query methods, the events and the click routine all read.
 */
namespace DalraVo.TransportLayer.Production
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using DalraVo.Security;
    using UnityEngine;
    using UnityEngine.Networking;

    public class CrossPromotionManager : ICrossPromotionManager
    {
        /// <summary>
        /// Reference point for GetUTCTimeAsMilliseconds; it is fixed as UTC so the subtraction
        /// there compares two UTC times.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public readonly string SDK_VERSION = "1.1";
        private static Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Timeout in seconds for both the ad request and the click post, passed on as
        /// UnityWebRequest.timeout.
        /// </summary>
        private static int requestTimeout = 5;

        private CrossPromotionConfig config;

        /// <summary>
        /// Host MonoBehaviour that starts and stops every coroutine, since this class is not itself
        /// a component.
        /// </summary>
        private UnityEngine.MonoBehaviour container;

        public event Action<Texture2D> OnCrossPromotionLoaded;

        public event Action OnCrossPromotionFailed;

        private const string ROOT_URL = "https://crosspromo.example";
        private const string API_URL = "https://crosspromo.example/api/v1";
        private const string REQUEST_URL = "https://crosspromo.example/api/v1/ad?api_key=";
        private const string ACTION_URL = "https://crosspromo.example/api/v1/action?api_key=";

        /// <summary>
        /// The loaded ad, or null while none is available. It is static, so all instances of the
        /// manager share it, and Initialize, RequestAd and AdRequester each reset it.
        /// </summary>
        private static CrossPromotionResult result;
        /// <summary>
        /// Device and app metadata embedded in both requestAction and clickAction, so SetValues and
        /// advertising_id updates on it reach both payloads.
        /// </summary>
        private static CrossPromotionActionMeta commonMeta;
        private static CrossPromotionRequestAction requestAction;
        private static CrossPromotionClickAction clickAction;

        /// <summary>
        /// Stays null until HandleAdvertisingIdentifierCallback runs. AdRequester waits on that
        /// null, which is why the callback turns a null id into an empty string.
        /// </summary>
        private static string advertisingId = null;
        private static string runtimePlatform;

        private Coroutine adRequester;
        private Coroutine imageLoader;
        private Coroutine clickSender;
        /// <summary>
        /// Guards SendClickRoutine so that overlapping store-page taps send only one click at a
        /// time.
        /// </summary>
        private bool clickSending = false;

        private string API_KEY = string.Empty;
        private string API_SECRET = string.Empty;

        /// <summary>
        /// Raises OnCrossPromotionLoaded when result is set, marking the ad shown only if a
        /// listener exists; otherwise it raises OnCrossPromotionFailed. With no subscriber, nothing
        /// happens.
        /// </summary>
        private void CrossPromotionResult()
        {
            if (result != null)
            {
                if (OnCrossPromotionLoaded != null)
                {
                    result.showed = true;
                    OnCrossPromotionLoaded(result.texture);
                }
            }
            else
            {
                if (OnCrossPromotionFailed != null)
                {
                    OnCrossPromotionFailed();
                }
            }
        }

        public void Initialize(MonoBehaviour container, CrossPromotionConfig config)
        {
            this.config = config;
            this.container = container;
            // Cleared so that the next ad request waits for the new advertising-id callback.
            advertisingId = null;
            headers["Content-Type"] = "application/json";
            runtimePlatform = Application.platform.ToString();

            result = null;

            API_KEY = config.API_KEY;
            API_SECRET = config.API_SECRET;

            // Both credentials must be exactly 32 characters; null, empty or any other length
            // throws before the metadata and actions below are built.
            if (string.IsNullOrEmpty(API_KEY) || API_KEY.Length != 32)
            {
                throw new Exception("Crosspromo - Check your api key");
            }
            if (string.IsNullOrEmpty(API_SECRET) || API_SECRET.Length != 32)
            {
                throw new Exception("Crosspromo - Check your api secret");
            }

            // Session starts at 0. SetValues overwrites session, connection type and time before
            // each send, and the advertising-id callback sets advertising_id.
            commonMeta = new CrossPromotionActionMeta(
                SystemInfo.deviceUniqueIdentifier,
                runtimePlatform,
                string.Empty,
                Application.identifier,
                0,
                SDK_VERSION,
                SystemInfo.operatingSystem,
                SystemInfo.deviceModel,
                string.Empty,
                Application.version,
                config.BUILD,
                Application.unityVersion,
                GetUTCTimeAsMilliseconds());

            // The click payload starts with empty ids; SendClickRoutine fills the request,
            // campaign and strategy ids from the loaded response.
            clickAction = new CrossPromotionClickAction("CLICK", commonMeta, new CrossPromotionActionData(string.Empty, new CrossPromotionActionStrategy(string.Empty, string.Empty), new CrossPromotionActionCampaign(string.Empty, string.Empty)));
            requestAction = new CrossPromotionRequestAction("REQUEST", commonMeta, new CrossPromotionActionPlacement("CENTER_LEFT"));
            // If the platform refuses the asynchronous lookup, the callback is called directly
            // with null, so advertisingId still leaves null and waiting coroutines can go on.
            if (!Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingIdentifierCallback))
            {
                HandleAdvertisingIdentifierCallback(null, false, string.Empty);
            }
        }

        /// <summary>
        /// Receives the id either from Unity or from Initialize; trackingEnabled and errorMsg are
        /// ignored.
        /// </summary>
        void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;

            if (advertisingId == null)
            {
                advertisingId = string.Empty;
            }

            commonMeta.advertising_id = advertisingId;
        }

        /// <summary>
        /// Drops any current ad and cancels the tracked request and image-load coroutines before
        /// starting a fresh fetch.
        /// </summary>
        public void RequestAd(int session)
        {
            result = null;
            StopAllCoroutines();
            adRequester = container.StartCoroutine(AdRequester(session, requestTimeout));
        }

        public bool IsAdLoaded()
        {
            return result != null;
        }

        /// <summary>
        /// False when nothing is loaded; showed becomes true through GetAdTexture or through the
        /// loaded event.
        /// </summary>
        public bool IsAdShowed()
        {
            return result != null ? result.showed : false;
        }

        /// <summary>
        /// Reading the texture counts as showing it, so IsAdShowed returns true afterwards.
        /// </summary>
        public Texture2D GetAdTexture()
        {
            if (result != null)
            {
                result.showed = true;
                return result.texture;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Coroutine behind RequestAd. Either result ends up holding the loaded texture, or it is
        /// null and the failure event fires at the end.
        /// </summary>
        private IEnumerator AdRequester(int session, int timeOut)
        {
            Log("Start cross ad fetch");

            // Blocks until the advertising-id callback has run, because the id is part of the
            // request metadata.
            if (advertisingId == null)
            {
                yield return new WaitUntil(() => { return advertisingId != null; });
            }

            // Waits for connectivity for as long as it takes instead of failing; the timeout below
            // only applies once the request is sent.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return new WaitUntil(() =>
                {
                    return Application.internetReachability != NetworkReachability.NotReachable;
                });
            }

            result = null;
            commonMeta.SetValues(session, GetConnetionType(), GetUTCTimeAsMilliseconds());

            string data = JsonUtility.ToJson(requestAction);
            SetRequest(data);
            // The plain JSON is encrypted with the secret and wrapped as {"data":"..."}. The reply
            // uses the same envelope, which is why it is read back through Data before decryption.
            string dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, API_SECRET) + "\"}";
            byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

            UnityWebRequest request = new UnityWebRequest(REQUEST_URL + API_KEY, "POST");
            request.uploadHandler = new UploadHandlerRaw(dataBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = timeOut;

            Log("Request Url -> " + request.url);

            yield return request.SendWebRequest();

            // 200 is decrypted and parsed, 400 and above is parsed as an error body, and any other
            // code is only recorded.
            if (request.responseCode == 200)
            {
                bool isFill = false;

                CrossPromotionResponse response = null;

                string decryptedData = string.Empty;
                try
                {
                    // Any failure here, such as a bad envelope, a wrong secret or a missing
                    // status, leaves isFill false, so no image is loaded and the failure event
                    // fires at the end.
                    decryptedData = DalraVoSecurity.DecryptStringAES(JsonUtility.FromJson<Data>(request.downloadHandler.text).data, API_SECRET);
                    response = JsonUtility.FromJson<CrossPromotionResponse>(decryptedData);
                    isFill = response.status.Equals("FILL");
                }
                catch (Exception e)
                {
                    SetResponseParseError(request.responseCode.ToString(), e.Message);
                }

                if (response != null)
                {
                    if (isFill)
                    {
                        CrossPromotionFillResponse fillResponse = null;

                        try
                        {
                            // The same decrypted text is parsed again as the fill type to get the
                            // campaign, project and strategy fields.
                            fillResponse = JsonUtility.FromJson<CrossPromotionFillResponse>(decryptedData);
                            SetResponse(request.responseCode.ToString(), JsonUtility.ToJson(fillResponse, true));
                        }
                        catch (Exception e)
                        {
                            SetResponseParseError(request.responseCode.ToString(), e.Message);
                        }

                        if (fillResponse != null)
                        {
                            // Stored in imageLoader so a new RequestAd can cancel it. AdRequester
                            // resumes only after the image coroutine finishes, so on success the
                            // check at the end already sees result set.
                            yield return imageLoader = container.StartCoroutine(
                                DownloadImageOrLoadFromCache(
                                    fillResponse.campaign.image_url,
                                    fillResponse.campaign.id,
                                    fillResponse.campaign.version,
                                    texture =>
                                    {
                                        // A null texture leaves result null, so the failure event
                                        // is raised after the request is disposed.
                                        if (texture != null)
                                        {
                                            result = new CrossPromotionResult(fillResponse, texture);
                                            CrossPromotionResult();
                                        }
                                    }));
                        }
                    }
                    else
                    {
                        SetResponse(request.responseCode.ToString(), decryptedData);
                        result = null;
                    }
                }
            }
            else if (request.responseCode >= 400)
            {
                SetResponse(request.responseCode.ToString(), request.downloadHandler.text);
                CrossPromotionErrorResponse errorResponse = null;

                try
                {
                    errorResponse = JsonUtility.FromJson<CrossPromotionErrorResponse>(request.downloadHandler.text);
                }
                catch (Exception e)
                {
                    SetResponseParseError(request.responseCode.ToString(), e.Message);
                }
            }
            else
            {
                SetResponse(request.responseCode.ToString(), string.IsNullOrEmpty(request.downloadHandler.text) ? request.error : request.downloadHandler.text);
            }

            request.Dispose();

            // The single failure exit for every path that did not produce a texture; the success
            // path already raised the loaded event inside the image callback.
            if (result == null)
            {
                CrossPromotionResult();
            }
        }

        /// <summary>
        /// Delivers the campaign image only through callback: a cached copy if one exists,
        /// otherwise a download that is then cached. callback receives null on any download
        /// failure.
        /// </summary>
        private IEnumerator DownloadImageOrLoadFromCache(string url, string campaingId, string campaignVersion, Action<Texture2D> callback)
        {
            Texture2D texture = new Texture2D(2, 2);
            // The cache key joins campaign id, the URL's file name and the version. For example,
            // id 42, url .../banner.png and version 3 give 42-banner-3, so a new version misses
            // the cache.
            string filename = string.Format("{0}-{1}-{2}", campaingId, Path.GetFileNameWithoutExtension(url), campaignVersion);

            if (PlayerPrefs.HasKey(filename))
            {
                // Cached images are stored in PlayerPrefs as base64 PNG; LoadImage replaces the
                // contents and size of the 2x2 texture.
                texture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(filename)));

                while (texture == null)
                {
                    yield return 0;
                }

                callback(texture);
            }
            else
            {
                UnityWebRequest request = null;
                try
                {
                    request = UnityWebRequestTexture.GetTexture(url);
                }
                catch (Exception e)
                {
                    Debug.LogFormat("cross - request texture error - {0}", e.Message);
                }

                if (request != null)
                {
                    yield return request.SendWebRequest();

                    if (string.IsNullOrEmpty(request.error))
                    {
                        texture = DownloadHandlerTexture.GetContent(request);

                        if (texture != null)
                        {
                            // Re-encodes the image to PNG so the cache holds a format that
                            // LoadImage reads back on the next request.
                            PlayerPrefs.SetString(filename, Convert.ToBase64String(texture.EncodeToPNG()));
                            callback(texture);
                        }
                        else
                        {
                            Debug.Log("cross - request texture error - texture is null");
                            callback(null);
                        }
                    }
                    else
                    {
                        Debug.LogFormat("cross - request texture error - {0}", request.error);
                        callback(null);
                    }

                    request.Dispose();
                }
                else
                {
                    callback(null);
                }
            }
        }

        /// <summary>
        /// Does nothing without a loaded ad; otherwise it posts a click and then opens the
        /// project's store URL.
        /// </summary>
        public void ShowStorePage(int session)
        {
            if (result != null)
            {
                container.StartCoroutine(SendClickRoutine(result.response.project.store_url, session, requestTimeout));
            }
        }

        private IEnumerator SendClickRoutine(string url, int session, int timeOut)
        {
            // A second call while a click is in flight ends at once, without sending or opening
            // the store.
            if (!clickSending)
            {
                clickSending = true;
                bool errorOccured = false;
                // Copies ids from the loaded response into the shared click payload. Any exception
                // here, for example from missing campaign or strategy data, skips both sending and
                // opening the store.
                try
                {
                    commonMeta.SetValues(session, GetConnetionType(), GetUTCTimeAsMilliseconds());
                    clickAction.data.req_id = result.response.req_id;
                    clickAction.data.campaign.SetData(result.response.campaign.id, result.response.campaign.version);
                    clickAction.data.strategy.SetData(result.response.strategy.id, result.response.strategy.version);
                    errorOccured = false;
                }
                catch (Exception e)
                {
                    errorOccured = true;
                    Log("Send click error -> " + e.Message);
                }

                if (!errorOccured)
                {
                    string data = JsonUtility.ToJson(clickAction, true);
                    SetRequest(data);
                    string dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, API_SECRET) + "\"}";
                    byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

                    UnityWebRequest request = new UnityWebRequest(ACTION_URL + API_KEY, "POST");
                    request.uploadHandler = new UploadHandlerRaw(dataBytes);
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SetRequestHeader("Content-Type", "application/json");
                    request.timeout = timeOut;

                    // The store opens after the post completes, whatever its status code.
                    yield return request.SendWebRequest();

                    if (request.responseCode == 200)
                    {
                        try
                        {
                            // The reply is decrypted and parsed only to record it; parse errors
                            // are logged and do not stop the store from opening.
                            CrossPromotionResponse response = JsonUtility.FromJson<CrossPromotionResponse>(DalraVoSecurity.DecryptStringAES(JsonUtility.FromJson<Data>(request.downloadHandler.text).data, API_SECRET));
                            SetResponse(request.responseCode.ToString(), DalraVoSecurity.DecryptStringAES(JsonUtility.FromJson<Data>(request.downloadHandler.text).data, API_SECRET));
                        }
                        catch (Exception e)
                        {
                            SetResponseParseError(request.responseCode.ToString(), e.Message);
                        }
                    }
                    else
                    {
                        SetResponse(request.responseCode.ToString(), string.IsNullOrEmpty(request.downloadHandler.text) ? request.error : request.downloadHandler.text);
                    }

                    request.Dispose();

                    Log(string.Format("Ad Url -> <color=cyan>cross-app-url : {0}</color>", url));

                    // A null url skips only the store opening, since the click has already been
                    // sent.
                    if (url != null)
                    {
                        TransportLayer.NativeStore.OpenStore(url);
                    }
                }

                // Reset on both the success and the error path so that later taps can send again.
                clickSending = false;
            }
        }

        /// <summary>
        /// Maps reachability to the connection label sent in the metadata; any value not listed
        /// falls back to "none".
        /// </summary>
        string GetConnetionType()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    return "none";
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "carrier";
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "wifi";
            }
            return "none";
        }
        /// <summary>
        /// Milliseconds since the Unix epoch in UTC; for example, one second past the epoch gives
        /// 1000.
        /// </summary>
        long GetUTCTimeAsMilliseconds()
        {
            TimeSpan diff = DateTime.Now.ToUniversalTime() - UnixEpoch;
            return (long)diff.TotalMilliseconds;
        }

        /// <summary>
        /// Cancels the ad fetch and image load tracked by RequestAd; click coroutines are not
        /// stored and keep running.
        /// </summary>
        void StopAllCoroutines()
        {
            StopCoroutine(adRequester);
            StopCoroutine(imageLoader);
        }

        /// <summary>
        /// Skips handles that were never assigned and passes the rest to the container to stop.
        /// </summary>
        void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                container.StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        void SetRequest(string request)
        {
        }

        void SetResponse(string statusCode, string result)
        {
        }

        /// <summary>
        /// Parse failures from both the ad request and the click post end here and are passed to
        /// Log.
        /// </summary>
        void SetResponseParseError(string statusCode, string error)
        {
            Log(string.Format("Response parse error -> statusCode : {0} \n error : {1}", statusCode, error));
        }

        void SetAdvertisementId(string id)
        {
            Log(string.Format("Advertising id -> {0}", id));
        }

        void Log(string log)
        {
        }
    }
}
