/*
 * Scrolling background made of two copies of one texture, stacked vertically. Update moves both
 * down by Speed pixels per second. When either copy passes 50 px below the camera bottom, it is
 * placed directly above the other, so the pair loops without a gap. Draw renders both copies.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Objects
{
   public class BackGround
    {
        private readonly BaseSprite _image1;
        private readonly BaseSprite _image2;
        

        public float X { get; set; }
        public float Y { get; set; }
        public float Speed { get; set; }

        public BackGround(string assetNameIn)
        {
            Speed = 100;
            X = 0;

            _image1 = new BaseSprite(assetNameIn, new Vector2(X, Y), new Vector2(1024), Color.White, 1f);
            // The second copy starts exactly one image height above the first.
            _image2 = new BaseSprite(assetNameIn, new Vector2(X, Y - _image1.Height), new Vector2(1024), Color.White, 1f);

            // Only the width is stretched to fit the camera; the vertical scale is left as it is.
            _image1.ScaleX = (float)DE.Camera.Width / _image1.Width;
            _image2.ScaleX = (float)DE.Camera.Width / _image2.Width;
        }

        public void Update(float deltaTime)
        {
            // The per-frame step is rounded to whole pixels. For example, Speed 100 at a 0.016 s
            // frame gives 1.6, which moves 2 px.
            _image1.Y += (float)Math.Round(Speed * deltaTime);
            _image2.Y += (float)Math.Round(Speed * deltaTime);
            _image1.X = _image2.X = X;

            if (_image1.Y > DE.Camera.Height + 50)
                _image1.Y = _image2.Y - _image1.Height;

            if (_image2.Y > DE.Camera.Height + 50)
                _image2.Y = _image1.Y - _image2.Height;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            _image1.Draw(spriteBatch);
            _image2.Draw(spriteBatch);
        }
    }
}
