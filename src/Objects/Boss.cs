/*
 * Boss extends Enemy with four phase states, whose handlers are empty virtuals for subclasses to
 * fill, and a kill callback. Its Destroy schedules that callback one second ahead before running
 * the base destroy, and PlayExplosionSound gives subclasses a method to hand to a timer.
 */
using System;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Objects
{
    public class Boss : Enemy
    {
        protected const string PHASEONE = "phaseone";
        protected const string PHASETWO = "phasetwo";
        protected const string PHASETHREE = "phasethree";
        protected const string PHASEFOUR = "phasefour";

        protected Animations Animations;
        protected BossHealth BossHealthBar;
        protected Action OnBossKilled;

        /// <summary>
        /// The Enemy constructor has already run and registered INTRO, ACTIVE, EXPLODING and the
        /// rest, so these four phase states join the same table.
        /// </summary>
        public Boss(Action onBossKilledCallback)
        {
            // Add states
            AddState(PHASEONE, new State(PhaseOne));
            AddState(PHASETWO, new State(PhaseTwo));
            AddState(PHASETHREE, new State(PhaseThree));
            AddState(PHASEFOUR, new State(PhaseFour));

            OnBossKilled = onBossKilledCallback;
        }

        public override void Intro(float deltaTime) { }

        public virtual void PhaseOne(float deltaTime) { }

        public virtual void PhaseTwo(float deltaTime) { }

        public virtual void PhaseThree(float deltaTime) { }

        public virtual void PhaseFour(float deltaTime) { }

        protected void PlayExplosionSound()
        {
            ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
        }

        /// <summary>
        /// Empty, so every subclass draws all of its own parts.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) { }

        public override void Destroy()
        {
            // The timer is set before base.Destroy, with the flag false.
            SetTimer(1f, OnBossKilled, false);
            base.Destroy();
        }
    }
}
