/*
 * Runs an enemy that drops into view, then turns toward the player and dives at them in a straight
 * line, speeding up until it reaches a cap. Activate resets its speed, picks the cap from level
 * and wave, and points it along the y axis toward the player's height. INTRO moves it down to y =
 * 100, SEARCHING aims once at the player and hands over to ACTIVE, and ACTIVE keeps that heading
 * until the bat leaves the screen. A killing hit switches to EXPLODING, where the blast keeps
 * drifting along the last heading, and IMMUNE raises the cap and sends the bat to an extra
 * "exiting" state that moves like ACTIVE.
 */
#region

using System;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Utils;

#endregion

namespace Objects
{
    public class Bat : Enemy
    {
        /// <summary>
        /// The player being chased; its position is read each time the bat aims, and it is never
        /// changed here.
        /// </summary>
        private readonly Player _target;

        public Bat(string type, Vector2 positionIn, Player target)
        {
            Damage = 30;
            Health = 10;
            PointValue = 10;
            DestPosition = new Vector2(positionIn.X, 100);
            Position = positionIn;
            ObjType = type;
            // Speed is not a velocity here but the amount added to each velocity component on
            // every update, and MaxSpeed is the ceiling.
            Speed = 8.5f;
            Velocity = Vector2.Zero;
            StartPosition = positionIn;
            MaxSpeed = 300;
            _target = target;
            // "exiting" is added beside the inherited states; only Immune switches to it.
            AddState("exiting", new State(Exit));
            Load();
        }


        public override void Load()
        {
            Graphic = new BaseSprite("Bat", Position, new Vector2(30, 25));
            Graphic.CenterOrigin();
            Explosion = new Animations(this);
            Explosion.Add("explode", new SpriteSheet("BatExplosion", Position, new Vector2(75),
                new Point(7, 2), Color.White, new Vector2(37.5f)), 20, false);
            SetMatTransVector();
            SetBoundingBoxRect();
            MoveDirection = new Vector2(0, _target.Y - Y);
            MoveDirection.Normalize();
        }

        public override void Activate()
        {
            CurrentWave = GameStats.CurrentWave;
            Speed = 8.5f;
            Velocity = Vector2.Zero;
            // On level 1 or lower the wave picks the cap, going from 300 to 450 in steps of 50 for
            // waves 1 to 4. Any other wave is logged and leaves MaxSpeed unchanged, and later
            // levels always use 450.
            if (GameStats.CurrentLevel <= 1)
            {
                switch (CurrentWave)
                {
                    case 1:
                        MaxSpeed = 300;
                        break;
                    case 2:
                        MaxSpeed = 350;
                        break;
                    case 3:
                        MaxSpeed = 400;
                        break;
                    case 4:
                        MaxSpeed = 450;
                        break;
                    default:
                        DE.Log("That is an invalid number in: {0}", 2, GetType());
                        break;
                }
            }
            else
                MaxSpeed = 450;
            // This heading has no x part, so the intro drop is vertical; FindTarget later replaces
            // it with a full aim at the player.
            MoveDirection = new Vector2(0, _target.Y - Y);
            MoveDirection.Normalize();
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

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;
            if (Health <= 0)
            {
                GoToState(EXPLODING);
                Visible = false;
                Explosion.SetCurrent("explode", OnExplosionComplete,true,Graphic.Rotation);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
                if (playerKill)
                {
                    World.Add(new FloatingText("text", Position, "OCRAStd20", Convert.ToString(PointValue),
                        Color.White));
                    GameStats.Score += PointValue;
                }
            }

            return base.TakeHit(damage, playerKill);
        }

        public override void Intro(float deltaTime)
        {
            // The check runs before the move, so the bat still moves on the frame it hands over to
            // SEARCHING.
            if (Y >= DestPosition.Y)
            {
                GoToState(SEARCHING);
            }
            UpdateSprites(deltaTime);
        }

        public override void Active(float deltaTime)
        {
            UpdateSprites(deltaTime);
            CheckBounds();
        }

        public override void Exploding(float deltaTime)
        {
            Explosion.Update(deltaTime);
            // UpdateSprites is not called while exploding, so the blast drifts at the speed the
            // bat had when it was killed, without speeding up.
            X += MoveDirection.X*Velocity.X*deltaTime;
            Y += MoveDirection.Y*Velocity.Y*deltaTime;
        }

        public override void Searching(float deltaTime)
        {
            UpdateSprites(deltaTime);
            FindTarget();
        }

        public override void Immune(float deltaTime)
        {
            // Raises the cap to 400 whatever the wave chose, then leaves through "exiting", which
            // keeps moving on the current heading.
            MaxSpeed = 400;
            GoToState("exiting");
        }

        private void Exit(float deltaTime)
        {
            Active(deltaTime);
        }

        /// <summary>
        /// Moves with the current velocity, then adds Speed to each component, per call and not
        /// scaled by deltaTime, and clamps both at MaxSpeed. Both components stay equal, so with a
        /// unit MoveDirection the speed along the heading equals Velocity.X. Example: from zero
        /// with Speed 8.5 and MaxSpeed 300, the 36th update gives 306, which is clamped to 300.
        /// </summary>
        private void UpdateSprites(float deltaTime)
        {
            X += MoveDirection.X*Velocity.X*deltaTime;
            Y += MoveDirection.Y*Velocity.Y*deltaTime;
            Velocity.X += Speed;
            Velocity.Y += Speed;
            if (Velocity.X >= MaxSpeed)
                Velocity.X = MaxSpeed;
            if (Velocity.Y >= MaxSpeed)
                Velocity.Y = MaxSpeed;
        }

        private void CheckBounds()
        {
            // The bat is removed once it is a sprite height below the bottom, a sprite width past
            // either side, or two sprite heights above the top.
            if (Y >= DE.Camera.Height + Graphic.Height || Y < -Graphic.Height*2 || X <= -(Graphic.Width)
                || X >= DE.Camera.Width + Graphic.Width)
            {
                IsActive = false;
                GoToState(DEAD);
                Destroy();
            }
        }

        public override void FindTarget()
        {
            // Over 0.2 s the sprite turns to the angle of the player-to-bat line plus 90°, while
            // the movement heading below changes at once.
            DE.GameTweener.Tween(Graphic, new {Rotation = (float) Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90)},.2f);
            // The heading is set only here, so in ACTIVE the bat flies straight through the spot
            // where the player stood when it aimed.
            MoveDirection.X = _target.X - X;
            MoveDirection.Y = _target.Y - Y;
            MoveDirection.Normalize();
            GoToState(ACTIVE);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The sprite is drawn only while the bat is active and not exploding, and the
            // explosion only while in EXPLODING.
            if (IsActive && GetCurrentStateName() != EXPLODING)
                Graphic.Draw(spriteBatch);
            if (GetCurrentStateName() == EXPLODING)
                Explosion.Draw(spriteBatch);
        }
    }
}
