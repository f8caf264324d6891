/*
 * Keeps one shared list of particle systems and forwards each frame's update and draw to the
 * active ones. Initialize must run first, since the list starts null.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles {
    public static class ParticleEngine {
        public static void Initialize()
        {
            ParticleSystems = new List<ParticleSystem>();
        }

        public static void Update(float deltaTime)
        {
            // The list is copied first because a system may remove itself from ParticleSystems
            // during its own update.
            foreach (var particleSys in ParticleSystems.ToList().Where(particleSys => particleSys.IsActive)) {
                particleSys.Update(deltaTime);
            }
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            foreach (var particleSys in ParticleSystems.ToList().Where(particleSys => particleSys.IsActive)) {
                particleSys.Draw(spriteBatch);
            }
        }

        public static List<ParticleSystem> ParticleSystems;
    }
}
