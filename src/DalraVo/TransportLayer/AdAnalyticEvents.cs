/*
 * Start, request and show events for interstitial and rewarded ads.
 */
namespace DalraVo.TransportLayer
{
    public enum AdAnalyticEvents
    {
        AD_INT_START,
        AD_INT_REQ,
        AD_INT_SHOW,
        AD_REW_START,
        AD_REW_REQ,
        AD_REW_SHOW
    }
}
