namespace DalraVo.TransportLayer
{
    public enum AdRequestStatus
    {
        NONE,
        REQUESTING,
        FILLED,
        NO_FILL,
        ERROR
    }
}
