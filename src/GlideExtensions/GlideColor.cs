/*
 * Tweener extension that builds a ColorTween, registers it with the tweener and returns it.
 */
using Glide;
using Microsoft.Xna.Framework;

namespace GlideExtensions {
    public static class GlideColor {
        public static Tween ColorTween<T>(this Tweener tweener, T target, string property, Color to, float duration, float delay = 0) where T : class {
            var tween = new ColorTween(target, property, to, duration, delay);
            tweener.AddTween(tween);
            return tween;
        }
    }
}
