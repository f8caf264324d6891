/*
 * Vector and tween helpers. One clamps a vector's length, and the other builds a Glide colour
 * tween on a game object property and registers it with the shared DE.GameTweener.
 */
using System;
using Microsoft.Xna.Framework;
using Glide;
using Engine;

namespace Utils
{
    public static class Extensions
    {
        public static void LimitVelocity(this Vector2 inVelocity, float vLimit, out Vector2 velocity)
        {
            if (inVelocity.Length() > vLimit)
            {
                // Keeps the direction and sets the length to vLimit: (6, 8) has length 10, so a
                // limit of 5 gives (3, 4).
                velocity = inVelocity / inVelocity.Length() * vLimit;
            }
            else
            {
                velocity = inVelocity;
            }
        }

        public static Tween FadeColorForObject<T>(this T target, string prop, Color toColor, float duration, float delay = 0, Action onComplete = null) where T : IGameObject
        {
            Tween t;

            if (onComplete != null)
            {
                t = new GlideExtensions.ColorTween(target, prop, toColor, duration, delay).OnComplete(onComplete);
            }
            else
            {
                t = new GlideExtensions.ColorTween(target, prop, toColor, duration, delay);
            }
            
            // The tween is already registered here, so callers must not add it again.
            DE.GameTweener.AddTween(t);

            return t;
        }
    }
}
