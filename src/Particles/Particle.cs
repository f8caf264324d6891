using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles {
    /// <summary>
    /// One sprite particle. The owning system moves it, spins it, expires it and draws it.
    /// </summary>
    public class Particle {
        public Vector2 Position;
        public Vector2 Direction;
        public Vector2 Velocity;
     
        public Texture2D Texture { get; set; }
        public float Rotation { get; set; }
        public float AngularVelocity { get; set; }
        public Color Color { get; set; }
        public float Scale { get; set; }
        public float TimeToLive { get; set; }
        public float LayerDepth { get; set; }
        public uint Damage { get; set; }

        private readonly Rectangle _sourceRectangle;
        private readonly Vector2 _origin;

        public float X {
            get { return Position.X; }
            set { Position.X = value; }
        }

        public float Y {
            get { return Position.Y; }
            set { Position.Y = value; }
        }

        public Particle() { }

        /// <summary>
        /// A particle will remove itself when TTL equals 0.
        /// </summary>
        /// <param name="texture"> The texture for the particle </param>
        /// <param name="position">The initial position of the particle</param>
        /// <param name="velocity">The initial velocity of the particle</param>
        /// <param name="direction"> The direction of the particle</param>
        /// <param name="rotation">The initial rotation of the particle in radians</param>
        /// <param name="angularVelocity">The rotational velocity of the particle</param>
        /// <param name="color">The color tint of the particle</param>
        /// <param name="size">The size(scale) of the particle </param>
        /// <param name="timeToLive">The initial time to live of the particle in seconds</param>
        /// <param name="layerDepth"> The depth of the particle </param>
        /// <param name="damage">The damage an intersection with this particle will do</param>
        public Particle(Texture2D texture,
                        Vector2 position,
                        Vector2 velocity,
                        Vector2 direction,
                        float rotation,
                        float angularVelocity,
                        Color color,
                        float size,
                        float timeToLive,
                        float layerDepth = 0f,
                        uint damage = 0) {
            Texture = texture;
            Position = position;
            Velocity = velocity;
            Direction = direction;
            Rotation = rotation;
            AngularVelocity = angularVelocity;
            Color = color;
            Scale = size;
            TimeToLive = timeToLive;
            LayerDepth = layerDepth;
            Damage = damage;
            // The source is the whole texture. The centre origin makes rotation and scale pivot
            // around the middle. Texture must be non-null here.
            _sourceRectangle = new Rectangle(0, 0, Texture.Width, Texture.Height);
            _origin = new Vector2(Texture.Width * 0.5f, Texture.Height * 0.5f);
        }

        /// <summary>
        /// Updates the TTL for this particle.
        /// </summary>
        public void Update(float deltaTime) {
            TimeToLive -= deltaTime;
            // This is a component-wise product. For example, velocity (50,50), direction
            // (0.6,-0.8) and deltaTime 0.1 move the particle by (3,-4).
            Position += Velocity * (Direction * deltaTime);
            // AngularVelocity is added once per call and not scaled by deltaTime, so spin speed
            // follows the update rate.
            Rotation += AngularVelocity;
            // A particle more than one texture size outside the 0..Camera width and height range
            // is expired at once.
            if (X < -Texture.Width || X > Engine.DE.Camera.Width + Texture.Width || Y < -Texture.Height || Y > Engine.DE.Camera.Height + Texture.Height)
                TimeToLive = 0;
        }

        /// <summary>
        /// Draws the particle
        /// </summary>
        public void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(Texture, Position, _sourceRectangle, Color, Rotation, _origin, Scale, SpriteEffects.None, LayerDepth);
        }
    }
}
