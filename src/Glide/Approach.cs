/*
 * Smoothing helpers that move a value or a facing angle part of the way toward a target on each
 * call.
 */
using System;

namespace Glide {
    public class Approach {

        private const float DEG = -57.295776f;
        private const float RAD = -0.017453292f;

        /// <summary>
        /// Moves a fixed fraction of the remaining gap, e.g. 0 toward 10 with 0.1 gives 1, then
        /// 1.9, never quite reaching it.
        /// </summary>
        public void TowardsWithDecay(ref float target, float to, float amount = 0.1f) {
            target += (to - target) * amount;
        }

        /// <summary>
        /// Blends the current heading's unit vector toward the unit direction to the target by
        /// lookEase, then wraps atan2 of the blend into 0 to 360. A target on the point leaves the
        /// heading unchanged.
        /// </summary>
        public float Angle(float x, float y, float targetX, float targetY, float currentAngle, float lookEase = 0.3f) {
            currentAngle *= RAD;
            var a = (float)Math.Cos(currentAngle);
            var b = (float)Math.Sin(currentAngle);
            var dx = targetX - x;
            var dy = targetY - y;
            Normalize(ref dx, ref dy);
            a += (dx - a) * lookEase;
            b += (dy - b) * lookEase;
            var angle = (float)Math.Atan2(b, a) * DEG;
            angle %= 360;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// A zero vector is left as is, avoiding a division by zero.
        /// </summary>
        static void Normalize(ref float x, ref float y) {
            if (x == 0 && y == 0)
                return;

            var length = (float)Math.Sqrt(x * x + y * y);
            var inverseLength = 1 / length;
            x *= inverseLength;
            y *= inverseLength;
        }
    }
}
