/*
 * An enemy that sways from side to side while closing in on the player, with two charge sprites on
 * either side of it. Intro and Active share one motion: aim at the target, add a sine sway to X,
 * and advance Y by a downward speed that builds up each frame. Intro hands off to ACTIVE at Y 50
 * and switches on charging. Active then cycles the charge sprites through UpdateGuns and
 * FireBullet. Immune sends the Bug into an extra "exiting" state, registered in the constructor,
 * which flies it in a straight line until it leaves the screen and destroys it.
 */
using System;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Point = Microsoft.Xna.Framework.Point;

namespace Objects
{
    public class Bug : Enemy
    {
        private SpriteSheet leftChargeAnimation;
        private SpriteSheet rightChargeAnimation;
        private bool isCharging;
        /// <summary>
        /// Size of each frame's sine step added to X.
        /// </summary>
        float waveRadius = 4f;
        /// <summary>
        /// Phase of the sway. It advances by Speed times deltaTime.
        /// </summary>
        private float angle; // keeps track of amount of rotation done
        /// <summary>
        /// Reset to the current X each frame. Because of this, the sine term adds a step to X
        /// rather than an offset from a fixed line, and the sum of those steps swings the Bug back
        /// and forth.
        /// </summary>
        private float center;
        private Player _target;

        public Bug(string type, Vector2 positionIn, Player target)
        {
            Damage = 30;
            Health = 30;
            PointValue = 30;
            Position = positionIn;
            StartPosition = Position;
            ObjType = type;
            Speed = 4;
            MaxSpeed = 100;
            FireTimer = 0;
            _target = target;
            isCharging = false;
            HealthBar = new EnemyHealth(new Vector2(X - 15, Y - 20), this, 0, 0);
            DestPosition = new Vector2(StartPosition.X, 50);
            // Reads the target's position, so the target cannot be null. Normalizing also needs
            // the target to be away from the Bug's exact position, because a zero vector has no
            // direction.
            MoveDirection = new Vector2(_target.X - X, _target.Y - Y);
            MoveDirection.Normalize();
            Velocity = Vector2.Zero;

            // Adds a state beyond the ones Enemy provides. Only Immune enters it.
            AddState("exiting", new State(Exit));

            Load();
        }

        public override void Activate()
        {
            CurrentWave = MvUtils.GameStats.CurrentWave;
            FireTimer = 0;
            // On level 2, waves 0 and 1 use 100 ms per frame, wave 2 uses 75 ms, and waves 3 and 4
            // use 50 ms. Any other wave is logged and keeps the previous value. Every other level
            // uses 50 ms.
            if (MvUtils.GameStats.CurrentLevel == 2)
            {
                switch (CurrentWave)
                {
                    case 0:
                    case 1:
                        leftChargeAnimation.millisecondsPerFrame = 100;
                        rightChargeAnimation.millisecondsPerFrame = 100;
                        break;
                    case 2:
                        leftChargeAnimation.millisecondsPerFrame = 75;
                        rightChargeAnimation.millisecondsPerFrame = 75;
                        break;
                    case 3:
                        leftChargeAnimation.millisecondsPerFrame = 50;
                        rightChargeAnimation.millisecondsPerFrame = 50;
                        break;
                    case 4:
                        leftChargeAnimation.millisecondsPerFrame = 50;
                        rightChargeAnimation.millisecondsPerFrame = 50;
                        break;
                    default:
                        Engine.DE.Log("That is an invalid number for the current wave", 2);
                        break;
                }
            }
            else
            {
                leftChargeAnimation.millisecondsPerFrame = 50;
                rightChargeAnimation.millisecondsPerFrame = 50;
            }
            
            // Re-aims at the target's current position before the Intro motion starts.
            MoveDirection.X = _target.X - X;
            MoveDirection.Y = _target.Y - Y;
            MoveDirection.Normalize();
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
            Graphic = new BaseSprite("Bug", Position, new Vector2(30, 32));
            Graphic.CenterOrigin();
            Explosion = new Animations(this);
            Explosion.Add("explode",
                new SpriteSheet("BugExplosion", Position, new Vector2(75), new Point(7, 2), Color.White,
                    new Vector2(37.5f)), 20, false, false);

            SetMatTransVector();
            SetBoundingBoxRect();

            // The two charge sprites share Position and rotation and differ only in origin, so
            // they draw side by side as a pair of barrels.
            leftChargeAnimation = new SpriteSheet("LaserCharge", Position, new Vector2(20), new Point(6, 2),
                Color.White, new Vector2(5, 0));
            rightChargeAnimation = new SpriteSheet("LaserCharge", Position, new Vector2(20), new Point(6, 2),
                Color.White, new Vector2(15, 0));
        }

        /// <summary>
        /// Death clears IsActive rather than Visible. Draw checks IsActive, so the body, the bar
        /// and the charge sprites stop drawing while the explosion plays.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;
            HealthBar.UpdateHealthBar(Health);
            if (Health <= 0)
            {
                IsActive = false;
                Explosion.SetCurrent("explode", OnExplosionComplete, true, Graphic.Rotation, Position);
                GoToState(EXPLODING);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);

                if (playerKill)
                {
                    World.Add(new Utils.FloatingText("text",
                            new Vector2(X - 10, Y), "OCRAStd20", Convert.ToString(PointValue), Color.White));
                    MvUtils.GameStats.Score += PointValue;
                }
            }
            return base.TakeHit(damage, playerKill);
        }

        public override void Active(float deltaTime)
        {
            // This sprite needs 90 degrees added to the angle, where Bot adds 270.
            Graphic.Rotation = (float)(Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90f));
            MoveDirection.X = _target.X - X;
            MoveDirection.Y = _target.Y - Y;
            MoveDirection.Normalize();
     
            center = X;
            // The sideways move is the sine step plus up to one unit of the aim direction per
            // frame. Neither is scaled by deltaTime.
            X = center + (float)Math.Sin(angle) * waveRadius + MoveDirection.X;
            Y += MoveDirection.Y * Velocity.Y * deltaTime;

            angle += Speed * deltaTime;
            // Velocity.Y grows by 4 per frame up to 100, reaching the cap on the 25th frame. It
            // scales Y only through MoveDirection.Y, so the Bug moves toward the player vertically
            // rather than straight down.
            Velocity.Y += Speed;
            if (Velocity.Y > MaxSpeed)
            {
                Velocity.Y = MaxSpeed;
            }
            if (isCharging)
            {
                UpdateGuns(deltaTime);
            }
            FireBullet();
            UpdateSprites(deltaTime);
        }

        public override void Intro(float deltaTime)
        {
            Graphic.Rotation = (float)(Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90));
            MoveDirection.X = _target.X - X;
            MoveDirection.Y = _target.Y - Y;
            MoveDirection.Normalize();
        

            center = X;
            X = center + (float)Math.Sin(angle) * waveRadius + MoveDirection.X;
            Y += MoveDirection.Y * Velocity.Y * deltaTime;

            angle += Speed * deltaTime;
            Velocity.Y += Speed;
            if (Velocity.Y > MaxSpeed)
            {
                Velocity.Y = MaxSpeed;
            }

            // Y 50 is DestPosition.Y from the constructor.
            if (Y >= DestPosition.Y)
            {
                GoToState(ACTIVE);
                isCharging = true;
            }
            UpdateSprites(deltaTime);
        }

        public override void Exploding(float deltaTime)
        {
            Explosion.Update(deltaTime);
        }

        /// <summary>
        /// Stops charging, locks the direction toward the target's current position and sets both
        /// velocity components to four times MaxSpeed, which is 400. It then switches straight to
        /// "exiting", so this method runs for one frame only.
        /// </summary>
        public override void Immune(float deltaTime)
        {
            if (isCharging)
            {
                isCharging = false;
            }
            Graphic.Rotation = (float)(Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(90));
            MoveDirection.X = _target.X - X;
            MoveDirection.Y = _target.Y - Y;
            MoveDirection.Normalize();
            Velocity.X = MaxSpeed*4;
            Velocity.Y = MaxSpeed*4;
            GoToState("exiting");
        }

        public void Exit(float deltaTime)
        {
            // Multiplies the vectors component by component, so the Bug flies along the frozen
            // direction. With direction (0.6, 0.8) at 1/60 s, that is about (4, 5.3) units per
            // frame.
            Position += MoveDirection * Velocity * deltaTime;
            UpdateSprites(deltaTime);
            // The Bug is removed once it is past the bottom or top by one sprite height, past the
            // left by twice the width, or past the right by twice the height.
            if (Y >= DE.Camera.Height + Graphic.Height || Y <= -Graphic.Height || X <= -(Graphic.Width*2) ||
                X >= DE.Camera.Width + Graphic.Height*2)
            {
                IsActive = false;
                GoToState(DEAD);
                Destroy();
            }
        }

        /// <summary>
        /// Both sheets must finish before CanFire is set. They advance together, so they end on the
        /// same frame.
        /// </summary>
        private void UpdateGuns(float deltaTime)
        {
            leftChargeAnimation.Position = Position;
            leftChargeAnimation.Rotation = Graphic.Rotation;

            rightChargeAnimation.Position = Position;
            rightChargeAnimation.Rotation = Graphic.Rotation;

            leftChargeAnimation.Update(deltaTime);
            rightChargeAnimation.Update(deltaTime);
            if (leftChargeAnimation.isFinished && rightChargeAnimation.isFinished)
            {
                CanFire = true;
                isCharging = false;
                leftChargeAnimation.ResetSheet();
                rightChargeAnimation.ResetSheet();
            }
        }
        private void UpdateSprites(float deltaTime)
        {
          
            HealthBar.Position = Position;
            // Unlike Bot, the bar takes the sprite's rotation unchanged.
            HealthBar.rot = Graphic.Rotation;
            HealthBar.Update(deltaTime);
        }

        /// <summary>
        /// Spends CanFire and restarts charging, so UpdateGuns begins the next cycle.
        /// </summary>
        private void FireBullet()
        {
            if (CanFire)
            {
              
                CanFire = false;
                isCharging = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (IsActive)
            {
                Graphic.Draw(spriteBatch);
                HealthBar.Draw(spriteBatch);
                if (isCharging)
                {
                    leftChargeAnimation.Draw(spriteBatch);
                    rightChargeAnimation.Draw(spriteBatch);
                }
            }

            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }
    }
}
