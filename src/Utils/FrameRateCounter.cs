/*
 * Draw adds one per frame; once Update has gathered a second of game time, the count becomes the
 * shown rate and starts again, so the figure lags one second.
 */
using System;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utils
{
    /// <summary>
    /// Counts the frames drawn in each second and draws the last second's figure in the top right
    /// corner.
    /// </summary>
    public class FrameRateCounter
    {
        private readonly Vector2 _position;
        private TimeSpan _elapsed = TimeSpan.Zero;
        private int _frameCount;
        private int _frameRate;

        public FrameRateCounter(Rectangle clientBounds)
        {
            // Text starts 120 pixels left of the right edge: width 800 gives x 680.
            _position = new Vector2(clientBounds.Width - 120, 0);
        }

        public void Update(GameTime gameTime)
        {
            _elapsed += gameTime.ElapsedGameTime;
            if (_elapsed < TimeSpan.FromSeconds(1)) return;

            // Subtracting keeps the overshoot, so later seconds don't drift.
            _elapsed -= TimeSpan.FromSeconds(1);
            _frameRate = _frameCount;
            _frameCount = 0;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            _frameCount++;
            spriteBatch.DrawString(Library.GetFont("Arial20"), "FPS: " + _frameRate, _position, Color.White);
        }
    }
}
