using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles {
    /// <summary>
    /// Emits on an arc of radius ConeRadius around the emitter, spanning ConeAngle degrees from
    /// ConeRotation. Particles fly in to the emitter, or out from it when ReverseDirection is set.
    /// </summary>
    class ConeParticleSystem : ParticleSystem {
        public float ConeAngle { get; set; }
        public float ConeRadius { get; set; }
        public float ConeRotation { get; set; }
        public bool ReverseDirection { get; set; }

        private readonly bool _onlyUpdateOnce;
        private bool _wasInitialized;

        public ConeParticleSystem(IEnumerable<string> textureNames, Vector2 emitterLocation, int maxParticleSpeed, float rotation, float angle, float radius, int numParticles, bool onlyUpdateOnce = false, bool reverseDirection = false, float scale = 0f, float layerDepth = 0)
            : base(textureNames, emitterLocation, numParticles, maxParticleSpeed, scale, 0f, false, layerDepth) {
            ConeAngle = angle;
            ConeRadius = radius;
            ConeRotation = rotation;
            ReverseDirection = reverseDirection;
            _onlyUpdateOnce = onlyUpdateOnce;
            _wasInitialized = false;
        }

        public override Particle GenerateParticle() {
            Texture2D texture = Textures[Rng.Next(Textures.Count)];
            // Generate a random point in the cone area
            float angle = (float)Math.Round(Rng.NextDouble() * ConeAngle) + ConeRotation;
            // convert angle to vector 
            // This works because in a circle, a certain radian is off set by some x and y along the edge of the circle. 
            // The further away from the origin of the circle, the less impact the x and y off sets have on the final position
            float x = (float)Math.Cos(MathHelper.ToRadians(angle)) * ConeRadius;
            float y = (float)Math.Sin(MathHelper.ToRadians(angle)) * ConeRadius;
            // get the exact position of the particle in world space : final position of particle
            Vector2 randomPosition = EmitterLocation + new Vector2(x, y);
           
            // Inward mode starts on the arc and aims at the emitter. Reverse mode starts at the
            // emitter and aims at the arc point.
            Vector2 particleStartLocation = ReverseDirection ? EmitterLocation : randomPosition;
            Vector2 direction = ReverseDirection ? randomPosition - EmitterLocation : EmitterLocation - particleStartLocation;
            direction.Normalize();
            // Speed is uniform in [MaxParticleSpeed/2, MaxParticleSpeed); for example, 100 gives
            // 50 to 100. Both velocity axes hold the same speed, which scales the unit direction
            // per axis in Particle.Update.
            float speed = (float)Rng.NextDouble() * (MaxParticleSpeed * 0.5f) + (MaxParticleSpeed * 0.5f);
            var velocity = new Vector2(speed);

            // The sprite faces along its line of travel, offset by a quarter turn.
            float newRotation = ReverseDirection ? (float)Math.Atan2(randomPosition.Y - EmitterLocation.Y, randomPosition.X - EmitterLocation.X) + MathHelper.ToRadians(90f) : (float)Math.Atan2(EmitterLocation.Y - particleStartLocation.Y, EmitterLocation.X - particleStartLocation.X) + MathHelper.ToRadians(90f);
            Color color = Color.White;
            float particleSize = Scale == 0f ? (float)Rng.NextDouble() : (float)Rng.NextDouble() * Scale;
            float timeToLive = (float)Rng.NextDouble() * 1f;

            return new Particle(
                texture,
                particleStartLocation,
                velocity,
                direction,
                newRotation,
                (float)Rng.NextDouble(),
                color,
                particleSize,
                timeToLive,
                LayerDepth);
        }

        /// <summary>
        /// New particles are added only on the first Update of a one-shot system.
        /// </summary>
        public override void Update(float deltaTime) {
            if (_onlyUpdateOnce && !_wasInitialized) {
                for (int i = 0; i < NumParticles; i++) {
                    Particles.Add(GenerateParticle());
                }
            }
            _wasInitialized = true;

            foreach (var particle in Particles.ToList()) {
                // Reverse Direction means move away from the emitter center
                if (!ReverseDirection) {
                    // Re-aims at the emitter every frame, so inward particles still converge if
                    // EmitterLocation moves.
                    particle.Direction.X = EmitterLocation.X - particle.X;
                    particle.Direction.Y = EmitterLocation.Y - particle.Y;
                    particle.Direction.Normalize();
                    particle.Update(deltaTime);
                    // Removed within 2 units of the emitter, so they vanish on arrival instead of
                    // circling the centre.
                    if (particle.TimeToLive <= 0 || Vector2.Distance(particle.Position, EmitterLocation) <= 2f) {
                        Particles.Remove(particle);
                    }
                }
                else {
                    particle.Update(deltaTime);
                    // Outward particles are removed once they pass the arc radius.
                    if (particle.TimeToLive <= 0 || Vector2.Distance(particle.Position, EmitterLocation) > ConeRadius) {
                        Particles.Remove(particle);
                    }
                }
            }
            // Remove this particle system when all particles are removed
            if (_onlyUpdateOnce && _wasInitialized) {
                // Stays registered until the whole burst has died out.
                if(Particles.Count > 0) return;
                ParticleEngine.ParticleSystems.Remove(this);
            }
        }
    }
}
