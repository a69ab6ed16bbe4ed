namespace LanleVan.Framework.Utility
{
    public static class MathHelper
    {
        /// <summary>
        /// The same angle in [0, 360): -90 gives 270, 450 gives 90.
        /// </summary>
        public static float GetNormalizedAngle(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
