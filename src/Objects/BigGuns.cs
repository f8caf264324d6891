/*
 * BigGuns is a two-phase boss run as a state machine. Added fades the body and six DoubleGuns in,
 * and OnFadeIn starts PHASEONE, where the body sweeps sideways and updates its guns until all six
 * have reported their deaths. The last death sends it through IMMUNE (door animation) and
 * TRANSITION (cannon fade-in) into PHASETWO. There it charges and fires the big laser on a timer,
 * then rushes to the opposite screen edge, shakes the camera, settles and charges again facing the
 * other way. _laserSide and _isCharging are shared by timers, tween callbacks and Draw, and the
 * side flips only when TweenBack finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;
using UtilityFunctions = Utils.UtilityFunctions;

namespace Objects
{
    public class BigGuns : Boss
    {
        private const string TRANSITION = "transition";
        private const string SWITCH_SIDES = "switchsides";
        private const string IDLE = "idle";
        /// <summary>
        /// Resting Y that TweenBack uses after the boss has moved to the top edge.
        /// </summary>
        private const int DestYTop = 200;

        /// <summary>
        /// Read once when the object is built, so it follows the camera height at that moment;
        /// TweenBack uses it as the resting Y after a move to the bottom edge.
        /// </summary>
        private readonly int _destYBottom = DE.Camera.Height - 100;
        /// <summary>
        /// Number of guns still alive; OnDoubleGunDeath lowers it, and UpdateGuns starts the second
        /// phase when it reaches 0.
        /// </summary>
        public int GunCount;
        /// <summary>
        /// Dead guns are replaced with null rather than removed, so every slot keeps its index and
        /// UpdateGuns skips the nulls.
        /// </summary>
        public List<DoubleGun> Guns;
        /// <summary>
        /// The phase-two cannon sprite; it is created fully transparent and drawn only from
        /// TRANSITION onward (see Draw).
        /// </summary>
        private BaseSprite _bigGuns;

        private SpriteSheet _chargeAnimation;
        /// <summary>
        /// The bottom origin has a negative Y and the top one a positive Y, which places the charge
        /// sprite below or above the body's position.
        /// </summary>
        private readonly Vector2 _bottomChargeOrigin;
        private readonly Vector2 _topChargeOrigin;
        /// <summary>
        /// True while the charge animation runs; PhaseTwo advances it and Draw shows it only then.
        /// </summary>
        private bool _isCharging;
        /// <summary>
        /// Side the next big laser fires toward; OnSwitchSides, BounceScreen and TweenBack also
        /// read it to pick the edge to travel to.
        /// </summary>
        private LaserSides _laserSide;

        public BigGuns(string type, Vector2 positionIn, Action onBossKilledCallback)
            : base(onBossKilledCallback)
        {
            ObjType = type;
            Position = positionIn;
            DestPosition = new Vector2(X, DestYTop);
            Damage = 30;
            Health = 500;
            PointValue = 1000;

            // Velocity.X drives the sideways sweep in both phases; Velocity.Y is always
            // overwritten by OnSwitchSides before SwitchSides uses it.
            Velocity = new Vector2(200, 150);
            Speed = 0.5f;
            FireDelay = 0.5;
            FireTimer = 0;
            _bottomChargeOrigin = new Vector2(26f, -38f);
            _topChargeOrigin = new Vector2(26f, 90f);
            // The first big laser therefore fires downward, from 66 pixels below the centre (see
            // FireBigLaser).
            _laserSide = LaserSides.Bottom;

            // Load must come after Health is set, because the BossHealth it creates takes its
            // maximum from the owner's health at that moment.
            Load();
        }

        public override void Load()
        {
            // The zero-alpha colour keeps the body invisible until Added fades its tint up to
            // white.
            Graphic = new BaseSprite("BigGunsBase", Position, new Vector2(230, 150), new Color(0, 0, 0, 0), 0.11f);
            Graphic.CenterOrigin();
            HealthBar = new BossHealth(new Vector2(DE.Camera.Center.X, 30), this);

            _bigGuns = new BaseSprite("BigGunsBigGuns", Position, new Vector2(50, 130), new Color(0, 0, 0, 0),
                                      new Vector2(25f, 65f), 0.1f);

            Animations = new Animations(this);
            Animations.Add("explode", new SpriteSheet("BigGunsExplosion", Position, new Vector2(480f, 420f),
                                                      new Point(7, 2), Color.White, new Vector2(240f, 210f), 0.11f), 100,
                           false, false);

            Animations.Add("opendoors", new SpriteSheet("BigGunsGunDoorAnimation", Position, new Vector2(60, 140),
                                                        new Point(5, 1), Color.White, new Vector2(30, 70), 0.105f),
                           200, false, false);

            _chargeAnimation = new SpriteSheet("BigLaserCharge2", Position, new Vector2(52f, 56f), new Point(14, 1),
                                               Color.White, _bottomChargeOrigin, 0.09f) {millisecondsPerFrame = 50};

            Guns = new List<DoubleGun>();
            GunCount = 6;

            SetMatTransVector();
            SetBoundingBoxRect(new Rectangle(0, 0, Graphic.Width, Graphic.Height));
            CreateGuns();

            // Add states
            AddState(TRANSITION, new State(Transition));
            AddState(SWITCH_SIDES, new State(SwitchSides));
            AddState(IDLE, new State(Idle));
        }

        private void CreateGuns()
        {
            // Offsets from the body centre: one pair at X ±95, Y -40, one at X ±25, Y -45 and one
            // at X ±25, Y +45, six guns to match GunCount.
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(-95, -40), OnDoubleGunDeath));
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(95, -40), OnDoubleGunDeath));
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(25, -45), OnDoubleGunDeath));
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(-25, -45), OnDoubleGunDeath));
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(-25, 45), OnDoubleGunDeath));
            Guns.Add(new DoubleGun("enemy", Position, this, new Vector2(25, 45), OnDoubleGunDeath));
        }

        public override void Added()
        {
            IsActive = true;
            Visible = true;
            // Stays invulnerable through the first phase; StartPhaseTwo clears it.
            IsInvulnerable = true;
            // Only the body's fade carries a completion callback, so OnFadeIn, which ends INTRO,
            // runs once rather than once per gun.
            Graphic.FadeColorForObject("Tint", new Color(Color.White, 255), 1f, 0f, OnFadeIn);
            foreach (DoubleGun doubleGun in Guns)
                doubleGun.Graphic.FadeColorForObject("Tint", new Color(Color.White, 255), 1f, 0f);
            World.AddList(Guns);
            GoToState(INTRO);
        }

        public override void Active(float deltaTime)
        {
            // Keeps the charge animation pinned to the body; Intro, PhaseTwo, Idle and SwitchSides
            // all call it.
            _chargeAnimation.Position = Position;
        }

        public override void Intro(float deltaTime)
        {
            // Grows the fill by 8 pixels per Intro call, capped at full width, so the bar fills
            // during the fade-in; e.g. a 390-pixel bar needs 49 calls.
            HealthBar.SetHealthBar(8);
            UpdateGuns(deltaTime);
            Active(deltaTime);
        }

        public override void PhaseOne(float deltaTime)
        {
            // horizontal movement
            X += Velocity.X*deltaTime;
            // The centred origin's X is half the body width, so the body turns when its edge
            // reaches a screen side; X is not clamped, so one step may overshoot slightly.
            if (X >= (DE.Camera.Width - Graphic.Origin.X) || X <= (Graphic.Origin.X))
            {
                Velocity.X *= -1;
            }
            UpdateGuns(deltaTime);
        }

        public override void PhaseTwo(float deltaTime)
        {
            X += Velocity.X*deltaTime;
            // This bounce tests the centre point itself, so in phase two the body can travel half
            // its width past either edge.
            if (X >= DE.Camera.Width || X <= 0)
            {
                Velocity.X *= -1;
            }
            _bigGuns.Position = Position;
            if (_isCharging)
            {
                _chargeAnimation.Position = Position;
                _chargeAnimation.Update(deltaTime);
                if (_chargeAnimation.isFinished)
                {
                    // FireBigLaser is set with the flag true and stays scheduled until
                    // OnSwitchSides or TakeHit clears it; OnSwitchSides itself is set with the
                    // flag false.
                    SetTimer(0.1f, FireBigLaser, true);
                    SetTimer(3f, OnSwitchSides, false);
                    // Clearing the flag and resetting the sheet stop the finished animation from
                    // scheduling the timers again next frame, and let the next charge start from
                    // frame one.
                    _isCharging = false; 
                    _chargeAnimation.ResetSheet();
                }
            }
            Active(deltaTime);
        }


        public override void Exploding(float deltaTime)
        {
            Animations.Update(deltaTime);
        }

        public override void Immune(float deltaTime)
        {
            // Only the door animation advances here; its completion callback OnOpenDoorsComplete
            // moves the boss on.
            Animations.Update(deltaTime);
        }

        /// <summary>
        /// Does nothing per frame; the boss holds still while the cannon fades in, and Draw shows
        /// both the animation and the cannon.
        /// </summary>
        public void Transition(float deltaTime)
        {

        }

        /// <summary>
        /// Holds the boss while the BounceScreen and TweenBack tweens run; TweenBack's completion
        /// returns it to PHASETWO.
        /// </summary>
        public void Idle(float deltaTime)
        {
            _bigGuns.Position = Position;
            Active(deltaTime);
        }

        public void SwitchSides(float deltaTime)
        {
            Y += Velocity.Y*deltaTime;
            _bigGuns.Position = Position;
            Active(deltaTime);
            // Stops once the body passes the edge inset by its origin; _laserSide still names the
            // edge just reached, which BounceScreen and TweenBack rely on.
            if (Y > (DE.Camera.Height - Graphic.Origin.Y) || Y < (Graphic.Origin.Y))
            {
                BounceScreen();
                GoToState(IDLE);
            }
        }

        private void OnFadeIn()
        {
            GoToState(PHASEONE);
            foreach (DoubleGun doubleGun in Guns)
            {
                doubleGun.GoToState(ACTIVE);
                doubleGun.IsCharging = true;
            }
        }

        /// <summary>
        /// Writing null through IndexOf keeps the list at six entries.
        /// </summary>
        private void OnDoubleGunDeath(DoubleGun doubleGun)
        {
            GunCount--;
            Guns[Guns.IndexOf(doubleGun)] = null;
        }

        private void FireBigLaser()
        {
            // Top spawns the laser 66 above the centre with -1, Bottom 66 below with 1, so the
            // argument's sign matches the offset.
            switch (_laserSide)
            {
                case LaserSides.Top:
                    World.Add(new EnemyLaser("BigGunsBigLaser", new Vector2(Position.X, Position.Y - 66), 0, 0, -1, 0.1f));
                    break;
                case LaserSides.Bottom:
                    World.Add(new EnemyLaser("BigGunsBigLaser", new Vector2(Position.X, Position.Y + 66), 0, 0, 1, 0.1f));
                    break;
            }
        }

        private void BounceScreen()
        {
            Engine.Camera camera = DE.Camera;
            float y = 0;
            switch (_laserSide)
            {
                case LaserSides.Top:
                    // Next(5, 10) yields 5 to 9, so the camera jumps 5 to 9 pixels toward the edge
                    // just hit, then bounce-eases back to Y 0 over 0.5 s.
                    y = camera.Y - UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    break;
                case LaserSides.Bottom:
                    y = camera.Y + UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    break;
            }
            DE.GameTweener.Tween(camera, new {Y = 0}, 0.5f)
                .From(new {Y = y})
                .Ease(Glide.Ease.BounceInOut).OnComplete(TweenBack);
        }

        private void TweenBack()
        {
            int dest = 0;
            switch (_laserSide)
            {
                case LaserSides.Top:
                    dest = DestYTop;
                    break;
                case LaserSides.Bottom:
                    dest = _destYBottom;
                    break;
            }
            // Tweens the body from its current Y to the resting Y for that edge over 0.5 s.
            DE.GameTweener.Tween(this, new {Y = dest}, 0.5f)
            .From(new {Y})
            .OnComplete(() =>
                            {
                                _isCharging = true;
                                // The flip comes last: after settling at the bottom the side
                                // becomes Top, so the next charge and laser face upward.
                                _laserSide = _laserSide == LaserSides.Bottom ? LaserSides.Top : LaserSides.Bottom;
                                _chargeAnimation.Origin = _laserSide == LaserSides.Top
                                                              ? _topChargeOrigin
                                                              : _bottomChargeOrigin;
                                GoToState(PHASETWO);
                            });
        }

        private void OnSwitchSides()
        {
            // The timer can still fire after the boss has started exploding; returning keeps it
            // from leaving EXPLODING.
            if (GetCurrentStateName().Equals(EXPLODING)) return;
            ClearTimer(FireBigLaser);
            switch (_laserSide)
            {
                case LaserSides.Top:
                    // Top means the boss sits low and fires upward, so it now moves up at 700
                    // px/s; Bottom moves it down.
                    Velocity.Y = -700;
                    break;
                case LaserSides.Bottom:
                    Velocity.Y = 700;
                    break;
            }
            GoToState(SWITCH_SIDES);
        }

        private enum LaserSides
        {
            Top,
            Bottom
        }

        private void UpdateGuns(float deltaTime)
        {
            // A dying gun calls OnDoubleGunDeath during its Update, which writes into Guns;
            // iterating a copy keeps that write from breaking the enumeration.
            foreach (DoubleGun doubleGun in Guns.ToList().Where(doubleGun => doubleGun != null))
            {
                doubleGun.Update(deltaTime);
            }
            // Only INTRO and PHASEONE call UpdateGuns, and entering IMMUNE ends those calls, so
            // the door animation starts once.
            if (GunCount == 0)
            {
                GoToState(IMMUNE);
                _bigGuns.Position = Position;
                Animations.SetCurrent("opendoors", OnOpenDoorsComplete, false);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
                Graphic.Draw(spriteBatch);
            String state = GetCurrentStateName();
            // Draw layers depend on the state name, and C# compares strings by value here.
            if (state == IMMUNE || state == TRANSITION || state == EXPLODING)
                Animations.Draw(spriteBatch);
            if (state == TRANSITION || state == PHASETWO || state == IDLE || state == SWITCH_SIDES)
                _bigGuns.Draw(spriteBatch);
            if (_isCharging)
                _chargeAnimation.Draw(spriteBatch);
            HealthBar.Draw(spriteBatch);
        }


        /// <summary>
        /// In phase one, only hits with playerKill false hurt the body; other hits return false
        /// without damage. In phase two every hit removes 2 health whatever the damage, and only a
        /// phase-two hit can start the explosion. Other states leave health unchanged, e.g. 500
        /// health takes 250 phase-two hits.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            if (GetCurrentStateName() == PHASEONE)
            {
                if (!playerKill)
                {
                    Health -= damage;
                    HealthBar.UpdateHealthBar(Health);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (GetCurrentStateName() == PHASETWO)
            {
                // Every phase-two hit removes exactly 2 health, whatever damage is passed.
                Health -= 2;
                HealthBar.UpdateHealthBar(Health);
            }
            // Checked after the decrement, so the hit that takes health to 0 or below starts the
            // explosion and health is clamped to 0.
            if (GetCurrentStateName() == PHASETWO && Health <= 0)
            {
                Health = 0;
                // Hides the body graphic; the explosion animation is drawn instead while in
                // EXPLODING.
                Visible = false;
                _isCharging = false;
                GoToState(EXPLODING);
                ClearTimer(FireBigLaser);
                Animations.SetCurrent("explode", OnExplosionComplete, false, Graphic.Rotation);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
                // The explosion sound is scheduled with the flag true and cleared in
                // OnExplosionComplete.
                SetTimer(0.3f, PlayExplosionSound, true);
                if (playerKill)
                {
                    World.Add(new FloatingText("text", new Vector2(X - 10f, Y - 30f), "OCRAStd20", Convert.ToString(PointValue), Color.White));
                    MvUtils.GameStats.Score += PointValue;
                }
            }
            return base.TakeHit(damage, playerKill);
        }

        private void OnOpenDoorsComplete()
        {
            _bigGuns.FadeColorForObject("Tint", new Color(Color.White, 255), 1f, 0f, StartPhaseTwo);
            // TRANSITION lasts while the cannon fades in over 1 s; StartPhaseTwo runs when that
            // fade completes.
            GoToState(TRANSITION);
        }

        private void StartPhaseTwo()
        {
            GoToState(PHASETWO);
            _isCharging = true;
            _chargeAnimation.Position = Position;
            IsInvulnerable = false;
        }

        /// <summary>
        /// Unlike Enemy.OnExplosionComplete, this does not increment EnemiesKilled; it clears the
        /// explosion sound timer before Destroy, which schedules the kill callback.
        /// </summary>
        protected override void OnExplosionComplete()
        {
            GoToState(DEAD);
            IsActive = false;
            ClearTimer(PlayExplosionSound);
            Destroy();
        }
    }
}
