using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Engine {
    /// <summary>
    /// Animated sprite that steps through a grid of equal frames row by row. sheetSize gives the
    /// columns and rows.
    /// </summary>
    public class SpriteSheet : BaseSprite {
        /// <summary>
        /// Frame duration in milliseconds. At 1, a frame advances on nearly every Update.
        /// </summary>
        public int millisecondsPerFrame = 1;
        private Point sheetSize;
        public Point startFrame;
        public Point finishFrame;
        private double timeSinceLastFrame;
        private Point currentFrame;
        public bool isBackward;
        public bool loop;
        public bool isFinished;
        private bool isStopped;
        private Rectangle source;

        public SpriteSheet() { }

        public SpriteSheet(string assetName,
                            Vector2 pos,
                            Vector2 frameSize,
                            Point sheetSize)
            : base(assetName, pos, frameSize) {
            this.sheetSize = sheetSize;
            Init();
        }
        public SpriteSheet(string assetName,
                            Vector2 pos,
                            Vector2 frameSize,
                            Point sheetSize,
                            Color tint)
            : base(assetName, pos, frameSize, tint) {
            this.sheetSize = sheetSize;
            Init();
        }
        public SpriteSheet(string assetName,
                            Vector2 pos,
                            Vector2 frameSize,
                            Point sheetSize,
                            Color tint,
                            Vector2 origin)
            : base(assetName, pos, frameSize, tint, origin) {
            this.sheetSize = sheetSize;
            Init();
        }
        public SpriteSheet(string assetName,
                            Vector2 pos,
                            Vector2 frameSize,
                            Point sheetSize,
                            Color tint,
                            Vector2 origin,
                            float layerDepth)
            : base(assetName, pos, frameSize, tint, origin) {
            this.sheetSize = sheetSize;
            LayerDepth = layerDepth;
            Init();
        }

        public SpriteSheet(string assetName,
            Vector2 pos,
            Vector2 frameSize,
            Point sheetSize,
            Color tint,
            Vector2 origin,
            Vector2 collisionOffset)
            : base(assetName, pos, frameSize, tint, origin, collisionOffset) {
            this.sheetSize = sheetSize;
            Init();
        }

        /// <summary>
        /// To enable animation functionality. Collision offset will allow you to offset the CollisionCenter
        /// from the Origin to create a more accurate CollisionCenter. Commonly used to move the CollisionCenter down
        /// for better top down games results. CollisionOffset is different from CollisionArea, as it uses asymmetrical scaling of offsets.
        /// </summary>
        /// <param name="rectStart">Represents the cordinates the animation will begin
        /// at in the Sprite Sheet</param>
        public SpriteSheet(string assetName,
                            Vector2 pos,
                            Point rectStart,
                            Color tint,
                            Vector2 frameSize,
                            Point sheetSize,
                            Vector2 collisionRect,
                            Vector2 collisionOffset,
                            Vector2 origin,
                            int millisecondsPerFrame,
                            float rotation,
                            float scale,
                            int effects,
                            float layerDepth = 0f)
            : base(assetName, pos, frameSize, tint, origin, collisionOffset, collisionRect, rotation, scale, effects, layerDepth) {
            this.sheetSize = sheetSize;
            this.millisecondsPerFrame = millisecondsPerFrame;
            this.startFrame = rectStart;
            this.timeSinceLastFrame = 0;
            Init();
        }


        /// <summary>
        /// The source rectangle is built from startFrame, (0,0) unless a rectStart was given, and
        /// playback starts there.
        /// </summary>
        private void Init() {
            source = new Rectangle((int)(startFrame.X * FrameSize.X), (int)(startFrame.Y * FrameSize.Y), (int)FrameSize.X, (int)FrameSize.Y);
            Bounds = new Rectangle((int)(X - (Center.X)), (int)(Y - (Center.Y)), source.Width, source.Height);
            // The last cell of the grid; for example, sheetSize (4,2) gives (3,1).
            finishFrame = new Point(sheetSize.X - 1, sheetSize.Y - 1);
            currentFrame = startFrame;
        }
        public override void Update(float deltaTime) {
            // The source is taken from currentFrame before advancing, so the drawn frame lags the
            // advance by one Update.
            source.X = (int)(currentFrame.X * FrameSize.X);
            source.Y = (int)(currentFrame.Y * FrameSize.Y);
            if (isStopped) return;

            if (!isBackward) {
                // A non-looping animation stops advancing once isFinished is set, until ResetSheet
                // clears it.
                if (loop || (!loop && !isFinished)) {
                    PlayForward(deltaTime);
                }
            }
            else {
                if (loop || (!loop && !isFinished)) {
                    PlayReverse(deltaTime);
                }
            }
        }
        public void PlayForward(float deltaTime) {

            // deltaTime is in seconds. At most one frame advances per call, and the remainder
            // carries over. For example, 40 ms at 16 ms per frame steps once and keeps 24 ms.
            timeSinceLastFrame += deltaTime * 1000f;

            if (timeSinceLastFrame > millisecondsPerFrame) {
                timeSinceLastFrame -= millisecondsPerFrame;
                ++currentFrame.X;
                // Past the last column, the frame wraps to column 0 of the next row.
                if (currentFrame.X > finishFrame.X) {
                    currentFrame.X = 0;
                    ++currentFrame.Y;
                    if (currentFrame.Y > finishFrame.Y) {
                        if (loop) {
                            currentFrame = startFrame;
                            return;
                        }
                        // A non-looping run marks itself finished after the last row and rewinds
                        // to startFrame.
                        if (currentFrame.Y == finishFrame.Y + 1) {
                            isFinished = true;
                            currentFrame = startFrame;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of PlayForward with decrements. The lower of startFrame and finishFrame is the
        /// bound it checks and the higher the cell it wraps back to, so either order plays from
        /// the last cell back to the first.
        /// </summary>
        public void PlayReverse(float deltaTime) {

            // Update to the next time.
            timeSinceLastFrame += deltaTime * 1000f;

            if (timeSinceLastFrame > millisecondsPerFrame) {
                timeSinceLastFrame -= millisecondsPerFrame;
                Point first = new Point(System.Math.Min(startFrame.X, finishFrame.X), System.Math.Min(startFrame.Y, finishFrame.Y));
                Point last = new Point(System.Math.Max(startFrame.X, finishFrame.X), System.Math.Max(startFrame.Y, finishFrame.Y));
                --currentFrame.X;
                if (currentFrame.X < first.X) {
                    currentFrame.X = last.X;
                    --currentFrame.Y;
                    if (currentFrame.Y < first.Y) {
                        if (loop) {
                            currentFrame.Y = last.Y;
                            return;
                        }
                        if (currentFrame.Y == first.Y - 1) {
                            isFinished = true;
                            currentFrame = startFrame;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewinds and lets a finished non-looping or a stopped animation play again.
        /// </summary>
        public void ResetSheet() {
            currentFrame = startFrame;
            isFinished = false;
            isStopped = false;
        }
        /// <summary>
        /// Shows the frame at once, without waiting for the next Update to refresh the source
        /// rectangle, and holds it there until the frame is set again or the sheet is reset.
        /// </summary>
        public void GoToAndStop(Point frame) {
            isStopped = true;
            currentFrame.X = frame.X;
            currentFrame.Y = frame.Y;
            source.X = (int)(currentFrame.X * FrameSize.X);
            source.Y = (int)(currentFrame.Y * FrameSize.Y);
        }

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(
            Image,
            Position,
            source,
            Tint,
            Rotation,
            Origin,
            new Vector2(Scale * ScaleX, Scale * ScaleY),
            SpriteEffect,
            LayerDepth);
        }

        public Point CurrentFrame
        {
            get
            {
                return currentFrame;
            }
            // Keeps the source rectangle in step with the new frame, and lets a stopped sheet play
            // on from it.
            set
            {
                isStopped = false;
                currentFrame = value;
                source.X = (int)(currentFrame.X * FrameSize.X);
                source.Y = (int)(currentFrame.Y * FrameSize.Y);
            }
        }
    }
}
