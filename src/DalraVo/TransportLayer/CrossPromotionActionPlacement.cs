/*
 * Serializable placement of a promotion request, holding one position string.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionActionPlacement
    {
        public string position;

        public CrossPromotionActionPlacement(string position)
        {
            this.position = position;
        }
    }
}
