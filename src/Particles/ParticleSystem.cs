/*
 * Emits textured particles from one point and ages them each frame, dropping any whose time to
 * live runs out. In continuous mode every Update adds NumParticles new particles before ageing the
 * list. In one-shot mode the constructor emits a single burst, and the system removes itself from
 * ParticleEngine.ParticleSystems once that burst is gone. GenerateParticle is virtual, so derived
 * emitters choose their own position, direction and speed while sharing this update and draw loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Particles {
    public class ParticleSystem {
        public Vector2 EmitterLocation;
        public bool OnlyUpdateOnce;
        public int MaxParticleSpeed;
        public float Scale;
        protected List<Particle> Particles;
        protected List<Texture2D> Textures;
        protected Random Rng;
        protected int NumParticles;
        protected float LayerDepth;
        protected float Rotation;

        public uint ParticleDamage { get; set; }

        public bool IsActive { get; set; }

        public ParticleSystem( IEnumerable<string> textureNames, Vector2 emitterLocation, int numParticles, int maxParticleSpeed, float scale = 1f, float rotation = 0f, bool onlyUpdateOnce = false, float layerDepth = 0f) {
            Textures = new List<Texture2D>();
            // Texture names are resolved once here, and GenerateParticle picks one of them at
            // random for each particle, so the list must not be empty.
            Textures.AddRange(textureNames.Select(tName => Library.GetTexture(tName)));
            EmitterLocation = emitterLocation;
            Rng = new Random();
            NumParticles = numParticles;
            Particles = new List<Particle>();
            LayerDepth = layerDepth;
            MaxParticleSpeed = maxParticleSpeed;
            ParticleDamage = 0;
            IsActive = true;
            Scale = scale;
            Rotation = rotation;
            OnlyUpdateOnce = onlyUpdateOnce;
            if (OnlyUpdateOnce) {
                for (int i = 0; i < NumParticles; i++) {
                    Particles.Add(GenerateParticle());
                }
            }
        }

        public virtual Particle GenerateParticle() {
            Texture2D texture = Textures[Rng.Next(Textures.Count)];
            Vector2 position = EmitterLocation;
            // Each axis is uniform in [-MaxParticleSpeed, MaxParticleSpeed); for example, a speed
            // of 10 gives each component a value in [-10, 10). The direction (1,1) leaves that
            // velocity as it is in Particle.Update's component-wise product.
            Vector2 velocity = new Vector2(
                (float)Rng.NextDouble() * 2f - 1f,
                (float)Rng.NextDouble() * 2f - 1f) * MaxParticleSpeed;
            // Spin is added on every Update call without scaling by the time step, uniform in
            // [-0.1, 0.1) radians.
            float angularVelocity = 0.1f * (float)(Rng.NextDouble() * 2 - 1);
            Color color = new Color(
                (float)Rng.NextDouble(),
                (float)Rng.NextDouble(),
                (float)Rng.NextDouble(),
                (float)Rng.NextDouble());

            // A Scale of 0 gives sizes in [0, 1); otherwise the random value is multiplied by
            // Scale, so Scale 2 gives [0, 2).
            float size = Scale == 0f ? (float)Rng.NextDouble() : (float)Rng.NextDouble() * Scale;
            // Lifetime in seconds, always under one second.
            float ttl = (float)Rng.NextDouble();

            return new Particle(
                texture,
                position,
                velocity,
                Vector2.One,
                Rotation,
                angularVelocity,
                color,
                size,
                ttl,
                LayerDepth);
        }

        public virtual void Update(float deltaTime)
        {
            if (!OnlyUpdateOnce) {
                for (int i = 0; i < NumParticles; i++) {
                    Particles.Add(GenerateParticle());
                }
            }

            // Iterates over a copy so particles can be removed from the live list inside the loop.
            foreach (Particle particle in Particles.ToList()) {
                particle.Update(deltaTime);
                if (particle.TimeToLive <= 0) {
                    Particles.Remove(particle);
                }
            }

            // Only a one-shot system retires itself; a continuous one keeps running even when
            // empty.
            if (OnlyUpdateOnce && Particles.Count == 0) {
                ParticleEngine.ParticleSystems.Remove(this);
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            foreach (Particle particle in Particles.ToList()) {
                particle.Draw(spriteBatch);
            }
        }

        public void ClearParticles()
        {
            Particles.Clear();
        }
    }
}
