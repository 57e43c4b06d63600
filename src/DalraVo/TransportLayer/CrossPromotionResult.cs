/*
 * A loaded promotion: its fill reply, its texture, and whether it was shown; the constructor does
 * not set showed, so it starts false.
 */
namespace DalraVo.TransportLayer
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CrossPromotionResult
    {
        public CrossPromotionFillResponse response;

        public Texture2D texture;

        public bool showed;

        public CrossPromotionResult(CrossPromotionFillResponse response, Texture2D texture)
        {
            this.response = response;
            this.texture = texture;
        }
    }
}
