/*
 * Draws a single texture from the shared Library with its own position, origin, tint, rotation,
 * scale, flip and layer depth. Every constructor except the parameterless one ends up calling
 * Load, which fetches the texture, defaults the frame size to the whole image and computes Bounds.
 * The parameterless constructor leaves the texture unset, so AssetName must be assigned and Load
 * called before anything reads the image. Bounds is a snapshot: moving the sprite or changing the
 * origin leaves it unchanged until UpdateBounds is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Engine
{
    public class BaseSprite : IGameObject
    {
        public Rectangle Bounds { get; set; }
        public string AssetName;
        public float Rotation;
        public SpriteEffects SpriteEffect;

        private Vector2 _position;
        private Vector2 _origin = Vector2.Zero;

        public Vector2 Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        /// <summary>
        /// Half the image size in pixels, e.g. (16,16) for a 32x32 image; it ignores FrameSize and
        /// scale.
        /// </summary>
        public Vector2 Center
        {
            get
            {
                return new Vector2(_image.Width*0.5f, _image.Height*0.5f);
            }
        }

        /// <summary>
        /// Load sets this to the full image size when it is left at zero; Draw does not use it.
        /// </summary>
        public Vector2 FrameSize;
        public Color Tint = Color.White;

        /// <summary>
        /// Read-only and set only by the full constructor; Draw multiplies it by ScaleX and ScaleY,
        /// so a scale of 2 with ScaleX 0.5 draws at 1 horizontally.
        /// </summary>
        public float Scale
        {
            get { return _scale; }
        }

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float X
        {
            get { return _position.X; }
            set { _position.X = value; }
        }

        public float Y
        {
            get { return _position.Y; }
            set { _position.Y = value; }
        }

        /// <summary>
        /// Width and Height are the texture's pixel size, not FrameSize or the drawn size.
        /// </summary>
        public int Width{
            get { return _image.Width; }
        }
    
        public int Height{
            get { return _image.Height; }
        }

        public Texture2D Image{
            get { return _image; }
        }

        /// <summary>
        /// Each read allocates a new array and copies the whole texture into it.
        /// </summary>
        public Color[] ColorData
        {
            get
            {
                Color[] texData = new Color[_image.Width*_image.Height];
                _image.GetData(texData);
                return texData;
            }
        }

        public float LayerDepth = 0;
        protected Vector2 collisionOffset = Vector2.Zero;
        private readonly float _scale = 1;

        public float ScaleX = 1;
        public float ScaleY = 1;

        public BaseSprite() { }

        public BaseSprite(string assetName, Vector2 pos)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = Vector2.Zero;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = frameSize;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = frameSize;
            this.Tint = tint;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, float layerDepth)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = frameSize;
            this.LayerDepth = layerDepth;
            this.Tint = tint;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, Vector2 origin)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = frameSize;
            this.Tint = tint;
            this._origin = origin;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, Vector2 origin, float layerDepth)
        {
            this.AssetName = assetName;
            this.Position = (pos);
            this.FrameSize = frameSize;
            this.Tint = tint;
            this._origin = origin;
            this.LayerDepth = layerDepth;

            this.Load();
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, Vector2 origin, Vector2 collisionOffsetIn)
            : this(assetName, pos, frameSize, tint)
        {
            this._origin = origin;
            this.collisionOffset = collisionOffsetIn;
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, Vector2 origin, Vector2 collisionOffset, 
            Vector2 collisionRect) : this(assetName, pos, frameSize, tint, origin, collisionOffset)
        {
        }

        public BaseSprite(string assetName, Vector2 pos, Vector2 frameSize, Color tint, Vector2 origin, Vector2 collisionOffset,
        Vector2 collisionRect, float rotation, float scale, int effects, float layerDepth) : this(assetName, pos, frameSize, tint, origin, collisionOffset, collisionRect)
        {
            this.Rotation = rotation;
            this._scale = scale;
            this.LayerDepth = layerDepth;

            // 0 flips horizontally, 1 flips vertically, and any other value, including 2, draws
            // unflipped.
            switch(effects){
                case 0:
                    SpriteEffect = SpriteEffects.FlipHorizontally;
                    break;
                case 1:
                    SpriteEffect = SpriteEffects.FlipVertically;
                    break;
                case 2:
                    SpriteEffect = SpriteEffects.None;
                    break;
                default:
                    SpriteEffect = SpriteEffects.None;
                    break;
            }
        }

        public virtual void Update(float deltaTime)
        {
        }

        public void Load()
        {
            //load texture data from library
            _image = Library.GetTexture(AssetName);
            // A missing asset throws with its name in the message instead of leaving a null
            // texture behind.
            if (_image == null)
            {
                throw new System.Exception("The image '" + AssetName + "' doesn't exist in the library");
            }

            // Zero means no frame size was given; e.g. a 64x32 image gets FrameSize (64,32).
            if (FrameSize == Vector2.Zero)
            {
                FrameSize = new Vector2(_image.Width, _image.Height);
            }

            // Initialize the bounds of the sprite.
            Bounds = new Rectangle((int)(X - _origin.X), (int)(Y - _origin.Y), Width, Height);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // The null source rectangle draws the whole texture; rotation is in radians around the
            // origin, which is given in texture pixels.
            spriteBatch.Draw(this._image, this.Position, null, this.Tint, this.Rotation, this._origin,
                new Vector2(this._scale*ScaleX, this._scale*ScaleY), this.SpriteEffect, this.LayerDepth);
        }

        private Texture2D _image;

        public void CenterOrigin()
        {
            // The origin becomes the image centre, so Position then marks the sprite's middle;
            // call UpdateBounds afterwards so Bounds follows.
            this._origin = this.Center;
        }

        public void UpdateBounds()
        {
            // Uses the same rule as Load: the top-left is position minus origin and the size is
            // the unscaled image, e.g. position (100,50), origin (16,16) and a 32x32 image give
            // (84,34,32,32); the int casts drop fractions.
            this.Bounds = new Rectangle((int)(X - _origin.X), (int) (Y - _origin.Y), Width, Height);
        }
    }
}
