/*
 * Tests sprite overlap in two ways: thin wrappers over XNA's Rectangle tests, and
 * IsPixelCollision, which maps each texel of A into B's texture space. CalculateBoundingRectangle
 * turns a transformed sprite into the axis-aligned box those rectangle tests take. CollisionPoint
 * is shared static state that each hit overwrites and a miss leaves unchanged, so it is only
 * meaningful right after a true result.
 */
using Microsoft.Xna.Framework;

namespace Engine
{
    /// <summary>
    /// Rectangle and per-pixel tests. A pixel test that hits leaves the point in CollisionPoint.
    /// </summary>
    public static class Collision
    {
        public static Vector2 CollisionPoint;

        /// <summary>
        /// The axis-aligned box around the rectangle's four corners, transformed.
        /// </summary>
        public static void CalculateBoundingRectangle(Rectangle rectangle, Matrix transform, out Rectangle result)
        {
            // Every corner is transformed because a rotation can move any of them to an extreme; a
            // 10x10 rectangle turned 45 degrees about its origin spans about 14.14 on each axis.
            Vector2 leftTop = Vector2.Transform(new Vector2(rectangle.Left, rectangle.Top), transform);
            Vector2 rightTop = Vector2.Transform(new Vector2(rectangle.Right, rectangle.Top), transform);
            Vector2 leftBottom = Vector2.Transform(new Vector2(rectangle.Left, rectangle.Bottom), transform);
            Vector2 rightBottom = Vector2.Transform(new Vector2(rectangle.Right, rectangle.Bottom), transform);

            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop), Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop), Vector2.Max(leftBottom, rightBottom));

            // The casts truncate toward zero, so in that example a min X of -7.07 becomes -7 and a
            // width of 14.14 becomes 14.
            result = new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        public static bool Contains(Rectangle rectangle, Vector2 point)
        {
            return rectangle.Contains(point);
        }

        public static bool Intersects(Rectangle rectA, Rectangle rectB)
        {
            return rectA.Intersects(rectB);
        }

        /// <summary>
        /// Walks A's pixels, carried through transformA and back through B's inverse, and is true
        /// where one lands on B and neither pixel is transparent.
        /// </summary>
        public static bool IsPixelCollision(Matrix transformA, Rectangle rectA, Color[] dataA,
                                            Matrix transformB, Rectangle rectB, Color[] dataB)
        {
            // Takes A's local pixel coordinates to the world and then back into B's local space,
            // so transformB must be invertible.
            Matrix aToB = transformA * Matrix.Invert(transformB);
            // TransformNormal ignores translation, so these are how far one pixel step in A moves
            // in B, letting the loops add vectors instead of transforming each pixel.
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, aToB);
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, aToB);
            Vector2 rowStart = Vector2.Transform(Vector2.Zero, aToB);

            for (int yA = 0; yA < rectA.Height; yA++)
            {
                Vector2 posInB = rowStart;
                for (int xA = 0; xA < rectA.Width; xA++)
                {
                    // Rounding picks B's nearest texel, and both Color arrays are read row by row
                    // at x + y * width.
                    int xB = (int)System.Math.Round(posInB.X);
                    int yB = (int)System.Math.Round(posInB.Y);

                    if (xB >= 0 && xB < rectB.Width && yB >= 0 && yB < rectB.Height
                        && dataA[xA + yA * rectA.Width].A != 0 && dataB[xB + yB * rectB.Width].A != 0)
                    {
                        // The first hit in row order wins, stored in world space through
                        // transformA.
                        CollisionPoint = Vector2.Transform(new Vector2(xA, yA), transformA);
                        return true;
                    }
                    posInB += stepX;
                }
                rowStart += stepY;
            }
            return false;
        }
    }
}
