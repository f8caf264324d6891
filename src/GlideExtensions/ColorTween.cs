/*
 * Tween that animates a Color property by packing both endpoint colors into ARGB ints and linearly
 * blending each channel on every Interpolate call. The start color is read from the target when
 * the tween is built, and ColorGlideInfo accepts only Color-typed properties.
 */
using System;
using Glide;
using Microsoft.Xna.Framework;

namespace GlideExtensions {
    public class ColorTween : Tween {
        private readonly ColorGlideInfo _info;
        private int _myFrom, _myTo;

        public ColorTween(object target, String property, Color to, float duration, float delay) {
            Target = target;
            Duration = duration;
            Delay = delay;
            _info = new ColorGlideInfo(target, property, true);
            _myFrom = ToHex((Color)_info.Value);
            _myTo = ToHex(to);
        }

        /// <summary>
        /// Packs A, R, G and B into one int. Alpha above 127 makes it negative, which the masks in
        /// Interpolate undo.
        /// </summary>
        private static int ToHex(Color color) {
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        /// <summary>
        /// Swaps the endpoints in place and returns the same tween.
        /// </summary>
        public override Tween Reverse() {
            int temp = _myFrom;
            _myFrom = _myTo;
            _myTo = temp;
            return this;
        }

        protected override void Interpolate(float t) {
            t = MathHelper.Clamp(t, 0, 1);

            int aInt = (_myFrom >> 24) & 0xff;
            int rInt = (_myFrom >> 16) & 0xff;
            int gInt = (_myFrom >> 8) & 0xff;
            int bInt = (_myFrom) & 0xff;

            float a = aInt / 255f;
            float r = rInt / 255f;
            float g = gInt / 255f;
            float b = bInt / 255f;

            float ca = ((_myTo >> 24) & 0xff) / 255f - a;
            float cr = ((_myTo >> 16) & 0xff) / 255f - r;
            float cg = ((_myTo >> 8) & 0xff) / 255f - g;
            float cb = ((_myTo) & 0xff) / 255f - b;

            // Channels blend in the range 0 to 1 and scale back with truncation, e.g. red 0 to 255
            // at t 0.5 gives 127.
            aInt = (int)((a + ca * t) * 255f);
            rInt = (int)((r + cr * t) * 255f);
            gInt = (int)((g + cg * t) * 255f);
            bInt = (int)((b + cb * t) * 255f);

            _info.Value = new Color(rInt, gInt, bInt, aInt);
        }

        private class ColorGlideInfo : GlideInfo {
            public ColorGlideInfo(object target, string property, bool writeRequired)
                : base(target, property, writeRequired) {
            }

            protected override bool ValidatePropertyType(Type type) {
                return type == typeof(Color);
            }
        }
    }
}
