using Microsoft.Xna.Framework;

namespace Engine
{
    /// <summary>
    /// The view onto the world. X and Y offset it, which shakes the screen; ScaleX and ScaleY map
    /// the world's size onto the screen.
    /// </summary>
    public class Camera
    {
        public int DefaultWidth;
        public int DefaultHeight;
        public int Width;
        public int Height;
        public float ScaleX = 1;
        public float ScaleY = 1;

        public float X { get; set; }
        public float Y { get; set; }

        public Camera(Rectangle viewport)
        {
            DefaultWidth = Width = viewport.Width;
            DefaultHeight = Height = viewport.Height;
        }

        public Vector2 Center
        {
            get { return new Vector2(Width * 0.5f, Height * 0.5f); }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle((int)X, (int)Y, Width, Height); }
        }

        public Matrix Get_Transformation()
        {
            return Matrix.CreateTranslation(X, Y, 0) * Matrix.CreateScale(ScaleX, ScaleY, 1);
        }
    }
}
