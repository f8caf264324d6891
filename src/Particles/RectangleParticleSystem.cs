/*
 * Emits particles from random points along a strip centred on the emitter, all moving in one
 * direction set by Rotation in degrees. Each velocity has equal components, so the particle
 * travels along the unit direction at that speed. Update adds nothing to the base loop.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles {
    public class RectangleParticleSystem : ParticleSystem {
        public int Width { get; set; }
        public int Height { get; set; }

        public RectangleParticleSystem(IEnumerable<string> textureNames, Vector2 emitterLocation, int numParticles, int maxParticleSpeed, int width, int height, float rotation, float scale = 0f, float layerDepth = 0f)
            : base(textureNames, emitterLocation, numParticles, maxParticleSpeed, scale, 0f, false, layerDepth) {
            Width = width;
            Height = height;
            Rotation = rotation;
        }

        public override Particle GenerateParticle() {
            Texture2D texture = Textures[Rng.Next(Textures.Count)];

            float angle = MathHelper.ToRadians(Rotation);
            // Random.Next excludes its upper bound, so Width 100 gives offsets -50..49. One draw
            // places the particle on the strip, perpendicular to the direction of motion.
            int offset = Rng.Next((int)(-(Width * 0.5)), (int)(Width * 0.5));
            float x = -(float)Math.Sin(angle) * offset;
            float y = (float)Math.Cos(angle) * offset;

            Vector2 particleStartLocation = EmitterLocation + new Vector2(x, y);
            // A positive Height only scales the vector before Normalize, so Rotation 0 gives
            // direction (1, 0) whatever its size.
            float dirX = (float)Math.Cos(angle) * Height;
            float dirY = (float)Math.Sin(angle) * Height;
            Vector2 direction = new Vector2(dirX, dirY);
            direction.Normalize();
            // Speed is uniform in [MaxParticleSpeed/2, MaxParticleSpeed); for example, 100 gives
            // 50 up to 100.
            float speed = (float)Rng.NextDouble() * (MaxParticleSpeed * 0.5f) + (MaxParticleSpeed * 0.5f);
            var velocity = new Vector2(speed);

            // Adding a quarter turn makes a texture whose art points up, along negative Y, face
            // the direction of travel.
            float newRotation = angle + MathHelper.ToRadians(90f);
            float angularVelocity = 0;
            Color color = Color.White;
            float particleSize = Scale == 0f ? (float)Rng.NextDouble() : (float)Rng.NextDouble() * Scale;
            float timeToLive = (float)Rng.NextDouble() * 1f;

            return new Particle(
                texture,
                particleStartLocation,
                velocity,
                direction,
                newRotation,
                angularVelocity,
                color,
                particleSize,
                timeToLive,
                LayerDepth);
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);
        }
    }
}
