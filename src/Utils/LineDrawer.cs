/*
 * Draws a rectangle outline as four filled strips inside its bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utils
{
    /// <summary>
    /// Draws outlines with one white pixel, stretched.
    /// </summary>
    public static class LineDrawer
    {
        private static Texture2D _pixel;

        public static void DrawRectangle(SpriteBatch spriteBatch, float thickness, Color color, Rectangle rectangle)
        {
            // The pixel is created once, on first use, on the GraphicsDevice of the first batch
            // passed in.
            if (_pixel == null)
            {
                _pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                _pixel.SetData(new[] { Color.White });
            }

            // Thickness is truncated, so 2.7 draws 2 pixels. Because the strips overlap at the
            // corners, a 10x10 box with t = 2 has 2x10 side strips that cover the ends of its 10x2
            // top and bottom strips.
            int t = (int)thickness;
            spriteBatch.Draw(_pixel, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, t), color);
            spriteBatch.Draw(_pixel, new Rectangle(rectangle.Left, rectangle.Bottom - t, rectangle.Width, t), color);
            spriteBatch.Draw(_pixel, new Rectangle(rectangle.Left, rectangle.Top, t, rectangle.Height), color);
            spriteBatch.Draw(_pixel, new Rectangle(rectangle.Right - t, rectangle.Top, t, rectangle.Height), color);
        }
    }
}
