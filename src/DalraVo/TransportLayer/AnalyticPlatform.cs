namespace DalraVo.TransportLayer
{
    public enum AnalyticPlatform
    {
        GameAnalytics,
        Firebase,
        Facebook
    }
}
