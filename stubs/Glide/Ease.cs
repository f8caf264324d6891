// Stand-in for the Glide tweening library, which no package registry serves: only the members
// that the game calls, written from its callers.
namespace Glide
{
    public static class Ease
    {
        /// <summary>
        /// Bounces into the first half and out of the second.
        /// </summary>
        public static float BounceInOut(float t)
        {
            return t < 0.5f ? (1 - BounceOut(1 - t * 2)) * 0.5f : BounceOut(t * 2 - 1) * 0.5f + 0.5f;
        }

        private static float BounceOut(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
