namespace DalraVo.TransportLayer.Production
{
    using UnityEngine;

    public class RatingSystem : IRatingSystem
    {
        private RatingSystemConfig ratingSystemConfig;

        public RatingSystem(RatingSystemConfig ratingSystemConfig)
        {
            this.ratingSystemConfig = ratingSystemConfig;
        }

        public void Rate()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
