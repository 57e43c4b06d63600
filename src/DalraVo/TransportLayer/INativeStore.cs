namespace DalraVo.TransportLayer
{
    public interface INativeStore
    {
        /// <summary>
        /// Takes a complete store url, not an app or bundle id.
        /// </summary>
        void OpenStore(string url);
    }
}
