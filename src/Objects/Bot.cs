/*
 * An enemy that drops down from its spawn point, turns to face the player, then hovers and fires
 * lasers in a charge-then-shoot loop. Intro speeds it downward until it reaches DestPosition.Y and
 * switches on charging. Searching slows it with friction while FindTarget turns it a little each
 * frame until its aim lines up, then it enters ACTIVE. Active keeps the aim locked, nudges the Bot
 * away from nearby Bots, advances the charge animation and fires when that animation finishes.
 * Activate sets how fast the charge plays from the current level and wave, and TakeHit handles
 * death, scoring and the explosion.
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
    public class Bot : Enemy
    {
        /// <summary>
        /// Separation is the only flocking force this class applies.
        /// </summary>
        private const double SeparationWeight = 1;
        private readonly Player _target;
        /// <summary>
        /// When this animation finishes, the Bot may fire. Activate sets its frame time.
        /// </summary>
        private SpriteSheet _chargeAnimation;
        private bool _isCharging;
        /// <summary>
        /// Caps the separation step in Active. It is added to Position directly, so it is a
        /// distance per frame and not per second.
        /// </summary>
        private float _maxVelocity;

        public Bot(string type, Vector2 positionIn, Player target)
        {
            Damage = 30;
            Health = 30;
            PointValue = 30;

            // The hover height is a random Y in the range given. X stays at the spawn X, so Intro
            // only moves the Bot vertically.
            DestPosition = new Vector2(positionIn.X, Engine.DE.Random.Next(75, 101));
            Position = positionIn;
            StartPosition = Position;
            ObjType = type;
            Speed = 8.5f;
            MaxSpeed = 200;

            HealthBar = new EnemyHealth(new Vector2(X - 15, Y - 20), this, 0, 0);
            _isCharging = false;

            _target = target;

            // Load creates every sprite at Position, so Position must be set before it runs.
            Load();
        }

        /// <summary>
        /// Resets the movement and fire values and picks the charge frame time. Each time the Bot
        /// becomes active this runs again, so a reused Bot starts fresh.
        /// </summary>
        public override void Activate()
        {
            CurrentWave = MvUtils.GameStats.CurrentWave;
            Speed = 8.5f;
            MaxSpeed = 200;
            FireTimer = 0;
            // On level 1 or below, later waves charge faster: wave 1 uses 125 ms per frame and
            // wave 4 uses 50 ms. Any other wave number is logged and the previous frame time is
            // kept. Every later level uses 50 ms.
            if (MvUtils.GameStats.CurrentLevel <= 1)
            {
                switch (CurrentWave)
                {
                    case 1:
                        _chargeAnimation.millisecondsPerFrame = 125;
                        break;
                    case 2:
                        _chargeAnimation.millisecondsPerFrame = 100;
                        break;
                    case 3:
                        _chargeAnimation.millisecondsPerFrame = 75;
                        break;
                    case 4:
                        _chargeAnimation.millisecondsPerFrame = 50;
                        break;
                    default:
                        Engine.DE.Log("That is an invalid number in: {0}", 2, GetType());
                        break;
                }
            }
            else
            {
                _chargeAnimation.millisecondsPerFrame = 50;
            }                
            _maxVelocity = 2f;
            Visible = true;
            // Activation always restarts the state sequence at INTRO.
            GoToState(INTRO);
            HealthBar.GoToState(ACTIVE);
        }

        public override void ActiveStatusChanged()
        {
            if(IsActive)
            {
                Activate();
            }
        }

        public override void Load()
        {
            // The body sprite is turned 180 degrees at load. Active and FindTarget later overwrite
            // this rotation from the target's position.
            Graphic = new BaseSprite("Bot", Position, new Vector2(30, 25), Color.White, .11f);
            Graphic.CenterOrigin();
            Graphic.Rotation = MathHelper.ToRadians(180);
            Explosion = new Animations(this);
            Explosion.Add("explode",
                new SpriteSheet("BotExplosion", Position, new Vector2(75), new Point(7, 2), Color.White,
                    new Vector2(37.5f)), 20, false, false);

            SetMatTransVector();
            SetBoundingBoxRect();

            // The charge sprite gets its own origin, which shifts where it draws relative to the
            // shared Position and rotation.
            _chargeAnimation = new SpriteSheet("LaserCharge", Position, new Vector2(20), new Point(6, 2),
                Color.White, new Vector2(10, 15), .105f);
        }


        /// <summary>
        /// Each hit lowers Health and refreshes the bar. Once Health reaches zero or below, the
        /// body is hidden, the explosion is started with OnExplosionComplete as its end callback,
        /// the state moves to EXPLODING and the sound plays. Points and floating text are given
        /// only when playerKill is true. base.TakeHit runs on every hit, and its result is
        /// returned.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;
            HealthBar.UpdateHealthBar(Health);
            if (Health <= 0)
            {
                Visible = false;
                Explosion.SetCurrent("explode", OnExplosionComplete, true, Graphic.Rotation, Position);
                GoToState(EXPLODING);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);

                if (playerKill)
                {
                    World.Add(new Utils.FloatingText("text",
                            new Vector2(Position.X - 10, Position.Y), "OCRAStd20", Convert.ToString(PointValue), Color.White));
                    MvUtils.GameStats.Score += PointValue;
                }
            }
            return base.TakeHit(damage, playerKill);
        }

        /// <summary>
        /// Velocity.Y grows by Speed every frame, without deltaTime, up to MaxSpeed. With 8.5 per
        /// frame it passes 200 on the 24th frame and is clamped. Position does use deltaTime.
        /// </summary>
        public override void Intro(float deltaTime)
        {
            Y += Velocity.Y * deltaTime;
            Velocity.Y += Speed;
            if (Velocity.Y > MaxSpeed)
            {
                Velocity.Y = MaxSpeed;
            }
            if (Y >= DestPosition.Y)
            {
                GoToState(SEARCHING);
                // Charging is switched on here, but the animation only advances in Active. While
                // the Bot is searching, Draw shows the first charge frame standing still.
                _isCharging = true;
            }
            UpdateGraphic(deltaTime);
        }

        /// <summary>
        /// Losing the target switches to PLAYERDIED, but the rest of this frame still runs.
        /// </summary>
        public override void Active(float deltaTime)
        {
            if (!_target.Visible)
            {
                GoToState(PLAYERDIED);
            }
            // Uses the same atan2-plus-270-degrees formula that FindTarget snaps to, so the aim
            // stays locked on the player as either of them moves.
            Graphic.Rotation = (float)(Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(270f));
            // Neighbours are other Bots with the same ObjType, found using the 60-unit and pi
            // arguments. Velocity is replaced by the separation force alone, so a Bot only moves
            // to keep clear of crowding, by at most _maxVelocity per frame.
            List<GameObject> neighbors = Utils.Flock.GetNeighbors<Bot>(this, ObjType, 60f, MathHelper.Pi);
            Vector2 separationForce = Utils.Flock.Separation(this, neighbors, Graphic.Width, (float)SeparationWeight);

            Velocity = separationForce;
            Utils.Extensions.LimitVelocity(Velocity, _maxVelocity, out Velocity);

            Position += Velocity;

            if (_isCharging)
            {
                _chargeAnimation.Position = Position;
                _chargeAnimation.Rotation = Graphic.Rotation;
                _chargeAnimation.Update(deltaTime);
                // When the charge finishes, CanFire is set and the sheet is reset. FireBullet
                // below then fires in the same frame and starts the next charge.
                if (_chargeAnimation.isFinished)
                {
                    CanFire = true;
                    _isCharging = false;
                    _chargeAnimation.ResetSheet();
                }
            }

            UpdateGraphic(deltaTime);
            FireBullet();
        }

        /// <summary>
        /// Keeps the downward drift from Intro while friction decays it, and turns the Bot a step
        /// toward the target through FindTarget.
        /// </summary>
        public override void Searching(float deltaTime)
        {
            Y += Velocity.Y * deltaTime;
            Velocity.Y *= FRICTION;

            UpdateGraphic(deltaTime);
            FindTarget();
        }

        /// <summary>
        /// The Bot stays frozen until the target is visible again. After that, FindTarget turns it
        /// back and can return it to ACTIVE.
        /// </summary>
        public override void PlayerDied(float deltaTime)
        {
            if (_target.Visible)
            {
                FindTarget();
            }
        }

        public override void Exploding(float deltaTime)
        {
            Explosion.Update(deltaTime);
        }

        public override void Dead(float deltaTime)
        {
            
        }

        /// <summary>
        /// Keeps the health bar on the Bot, turned 180 degrees from the body.
        /// </summary>
        public void UpdateGraphic(float deltaTime)
        {
            HealthBar.Position = Position;
            HealthBar.rot = Graphic.Rotation + MathHelper.ToRadians(180);
            HealthBar.Update(deltaTime);
        }

        /// <summary>
        /// Turns 0.05 radians per call toward the target. Targets to the left raise the rotation
        /// and targets to the right lower it. Once the rotation in degrees, minus 270, passes the
        /// atan2 angle, the rotation snaps exactly onto the aim, velocity is cleared and the state
        /// becomes ACTIVE. If the target shares this Bot's exact X or Y, no branch runs and the Bot
        /// keeps waiting.
        /// </summary>
        public override void FindTarget()
        {
            if (!_target.Visible) { return; }
            if (_target.Y > Y)
            {
                if (_target.X < X)
                {
                    Graphic.Rotation += .05f;
                    if (MathHelper.ToDegrees(Graphic.Rotation) - 270 >= MathHelper.ToDegrees((float)Math.Atan2(Y - _target.Y, X - _target.X)))
                    {
                        Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(270);
                        Velocity = new Vector2();
                        GoToState(ACTIVE);
                    }
                }
                else if (_target.X > X)
                {
                    Graphic.Rotation -= .05f;
                    if (MathHelper.ToDegrees(Graphic.Rotation) - 270 <= MathHelper.ToDegrees((float)Math.Atan2(Y - _target.Y, X - _target.X)))
                    {
                        Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(270);
                        Velocity = new Vector2();
                        GoToState(ACTIVE);
                    }
                }
            }
            else if (_target.Y < Y)
            {
                if (_target.X < X)
                {
                    Graphic.Rotation += .05f;
                    if (MathHelper.ToDegrees(Graphic.Rotation) - 270 >= MathHelper.ToDegrees((float)Math.Atan2(Y - _target.Y, X - _target.X)))
                    {
                        Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(270);
                        Velocity = new Vector2();
                        GoToState(ACTIVE);
                    }
                }
                else if (_target.X > X)
                {
                    Graphic.Rotation -= .05f;
                    // This branch compares rotation plus 90 degrees, which points the same way as
                    // minus 270, shifted up one full turn.
                    if (MathHelper.ToDegrees(Graphic.Rotation) + 90 <= MathHelper.ToDegrees((float)Math.Atan2(Y - _target.Y, X - _target.X)))
                    {
                        Graphic.Rotation = (float)Math.Atan2(Y - _target.Y, X - _target.X) + MathHelper.ToRadians(270);
                        Velocity = new Vector2();
                        GoToState(ACTIVE);
                    }
                }
            }
        }

        /// <summary>
        /// Each shot spends CanFire and restarts charging, so the rate of fire is set by the charge
        /// frame time chosen in Activate.
        /// </summary>
        private void FireBullet()
        {
            if (CanFire)
            {
                World.Add(new EnemyLaser("EnemyLaser", Position, _target, .13f));
                CanFire = false;
                _isCharging = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Graphic.Draw(spriteBatch);
                HealthBar.Draw(spriteBatch);
                if (_isCharging)
                {
                    _chargeAnimation.Draw(spriteBatch);
                }
            }

            // The explosion is drawn whatever Visible holds, because TakeHit hides the body when
            // the Bot dies.
            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }
    }
}
