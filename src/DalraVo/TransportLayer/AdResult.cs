/*
 * Outcome of showing an ad: none, closed, rewarded, or error.
 */
namespace DalraVo.TransportLayer
{
    public enum AdResult
    {
        NONE,
        CLOSE,
        REWARD,
        ERROR
    }
}
