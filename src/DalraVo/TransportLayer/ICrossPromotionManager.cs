/*
 * Promotion manager contract. It is initialized with a MonoBehaviour container and a config, then
 * requests an ad for a session number. It reports the loaded texture or a failure through events,
 * answers whether an ad is loaded or shown and returns its texture, and opens the store page for a
 * session.
 */
namespace DalraVo.TransportLayer
{
    using System;
    using UnityEngine;

    public interface ICrossPromotionManager
    {
        event Action<Texture2D> OnCrossPromotionLoaded;

        event Action OnCrossPromotionFailed;

        void Initialize(MonoBehaviour container, CrossPromotionConfig config);

        void RequestAd(int session);

        bool IsAdLoaded();

        bool IsAdShowed();

        Texture2D GetAdTexture();

        void ShowStorePage(int session);
    }
}
