/*
 * Opens a URL through Unity's Application.OpenURL, behind the INativeStore interface.
 */
namespace DalraVo.TransportLayer.Production
{
    using UnityEngine;

    public class NativeStore : INativeStore
    {
        public NativeStore() { }

        public void OpenStore(string url)
        {
            Application.OpenURL(url);
        }
    }
}
