/*
 * A flocking enemy steered by four weighted forces from Utils.Flock: cohesion, separation and
 * alignment with nearby Claws, plus a pull toward the target player. Think adds these forces to
 * Velocity every frame, limits the result to _maxVelocity and moves the Claw. Activate picks that
 * limit from the level and wave. Intro uses the same steering until the Claw is inside the camera
 * bounds, and Immune keeps steering until it leaves the screen, then destroys it.
 */
using System;
using System.Collections.Generic;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Point = Microsoft.Xna.Framework.Point;

namespace Objects
{
    public class Claw : Enemy
    {
        /// <summary>
        /// Separation outweighs the others, so avoiding crowding beats following and grouping. The
        /// pull toward the target is the next strongest.
        /// </summary>
        private const double AlignmentWeight = .1;
        private const double CohesionWeight = .1;
        private const double SeparationWeight = 1;
        private const double TargetWeight = .4;

        private readonly Player _target;

        private double _thinkTimer;
        /// <summary>
        /// A distance per frame. Think adds Velocity to Position without deltaTime.
        /// </summary>
        private float _maxVelocity;
        private int _tempSpeed;

        public Claw(string type, Vector2 positionIn, Player target)
        {
            Damage = 30;

            PointValue = 10;
            Position = positionIn;
            StartPosition = Position;
            ObjType = type;
            Speed = 8.5f;
            _thinkTimer = 0;
            MaxSpeed = 150;

            _target = target;
            _tempSpeed = MaxSpeed;

            Load();
        }

        public override void Activate()
        {
            CurrentWave = MvUtils.GameStats.CurrentWave;
            Speed = 8.5f;
            _thinkTimer = 0;
            // On level 1 or below, waves 1 to 4 raise the limit from 3 to 4.5 in steps of 0.5. Any
            // other wave is logged and keeps the prior value, which is 0 for a newly built Claw.
            // Every later level uses 4.5.
            if (MvUtils.GameStats.CurrentLevel <= 1)
            {
                switch (CurrentWave)
                {
                    case 1:
                        _maxVelocity = 3f;
                        break;
                    case 2:
                        _maxVelocity = 3.5f;
                        break;
                    case 3:
                        _maxVelocity = 4f;
                        break;
                    case 4:
                        _maxVelocity = 4.5f;
                        break;
                    default:
                        Engine.DE.Log("That is an invalid wave number", 2);
                        break;
                }
            }

            else
            {
                _maxVelocity = 4.5f;
            }
               
            Visible = true;
            GoToState(INTRO);
        }

        public override void ActiveStatusChanged()
        {
            if (IsActive)
            {
                Activate();
            }
        }

        public override void Load()
        {
            Graphic = new BaseSprite("Claw", Position, new Vector2(32, 26));
            Graphic.CenterOrigin();

            Explosion = new Animations(this);
            Explosion.Add("explode",
                new SpriteSheet("ClawExplosion", Position, new Vector2(75), new Point(7, 2), Color.White,
                    new Vector2(37.5f)), 20, false, false);

            // Aims the sprite and the initial direction from the target's position, so the target
            // must not be null when the Claw is built.
            MoveDirection = new Vector2(_target.X - X, _target.Y - Y);
            Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90);
            MoveDirection.Normalize();

            SetMatTransVector();
            SetBoundingBoxRect();
        }

        /// <summary>
        /// Claws spawned off-screen steer with the same rules. Active runs in both cases, so the
        /// Claw keeps moving on the frame it switches state.
        /// </summary>
        public override void Intro(float deltaTime)
        {
            if (Collision.Contains(DE.Camera.Bounds, Position))
            {
                GoToState(ACTIVE);
            }
            Active(deltaTime);
        }

        public override void Active(float deltaTime)
        {
            Think();
        }

        public override void Exploding(float deltaTime)
        {
            // While exploding, the Claw keeps drifting at its last velocity.
            Position += Velocity;
            Explosion.Update(deltaTime);
        }

        /// <summary>
        /// Keeps steering each frame and removes the Claw once it is outside the camera by more
        /// than one sprite width or height on any side.
        /// </summary>
        public override void Immune(float deltaTime)
        {
            MaxSpeed = 400;
            Active(deltaTime);
            if (X < -Graphic.Width || X > DE.Camera.Width + Graphic.Width || Y < -Graphic.Height ||
                Y > DE.Camera.Height + Graphic.Height)
            {
                GoToState(DEAD);
                Destroy();
            }
        }

        void Think()
        {
             // Neighbours are Claws with the same ObjType, found using the 60-unit and pi
             // arguments. The extra numbers passed to Cohesion, Alignment and Target are the
             // scales those helpers take.
             List<GameObject> neighbors = Utils.Flock.GetNeighbors<Claw>(this, ObjType, 60f, MathHelper.Pi);

             Vector2 cohesionForce = Utils.Flock.Cohesion(this, neighbors, (float)CohesionWeight, 100f);

                Vector2 separationForce = Utils.Flock.Separation(this, neighbors, Graphic.Width, (float)SeparationWeight);
                Vector2 alignmentForce = Utils.Flock.Alignment(this, neighbors, (float)AlignmentWeight, 8f);

                Vector2 targetForce = Utils.Flock.Target(this, _target, 0, (float)TargetWeight, 100f);

                // Forces add to the existing Velocity rather than replacing it, as Bot's does.
                // Movement therefore carries momentum, bounded only by the limit on the next line.
                Velocity += cohesionForce + separationForce + alignmentForce + targetForce;

            Utils.Extensions.LimitVelocity(Velocity, _maxVelocity, out Velocity);

                Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90);

                Position += Velocity;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Graphic.Draw(spriteBatch);
            }

            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Claws have no health bar. Death hides the sprite, starts the explosion and plays the
        /// sound, and points are given only when playerKill is true. base.TakeHit runs on every
        /// hit.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;
            if (Health <= 0)
            {
                Visible = false;
                GoToState(EXPLODING);
                Explosion.SetCurrent("explode", OnExplosionComplete, true, Graphic.Rotation);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);

                if (playerKill)
                {
                    World.Add(new Utils.FloatingText("text",
                            new Vector2(Position.X - 5, Position.Y), "OCRAStd20", Convert.ToString(PointValue), Color.White));
                    MvUtils.GameStats.Score += PointValue;
                }
            }
            return base.TakeHit(damage, playerKill);
        }
    }
}
