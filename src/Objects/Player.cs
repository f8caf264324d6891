/*
 * Runs the player ship as a state machine: it flies up from its start to DestPosition, flashes for
 * two seconds, then in the active state reads input, moves within the screen and fires through two
 * timers. Damage arrives through TakeHit, which lowers GameStats.PlayerHealth and either restarts
 * the flashing window or, at zero, explodes the ship. Once the explosion ends the ship waits DEAD,
 * and if lives remain it respawns half a second later through an implode animation back into
 * flashing. Laser level, mini-ships, missiles and speed are read from GameStats, which the
 * power-up bar writes, and the bar reaches the shield through the static ActivateShield delegate
 * set in Load.
 */
namespace Objects
{
    using Engine;
    using Engine.Audio;
    using global::Helpers;
    using Metallic_Void;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using MvUtils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Utils;

    public class Player : MetallicVoidObject
    {
        #region Fields (14) 

        /// <summary>
        /// State name used only by this class; the other state names are inherited.
        /// </summary>
        private const string IMPLODING = "imploding";

        /// <summary>
        /// Load points this at its own Shield.Activate, so the most recently loaded Player receives
        /// shield activations from the power-up bar.
        /// </summary>
        public static GameStats.ShieldActiveDelegate ActivateShield;

        public bool IsLevelCarryOver = false;

        public ShipShield Shield;

        private Animations _explosion;

        /// <summary>
        /// Health restored on respawn by ResetPlayer; starting health comes from
        /// GameStats.PlayerHealth instead.
        /// </summary>
        private readonly int _maxHealth;

        private MiniShip _leftShip;

        private MiniShip _rightShip;

        private BaseSprite _doubleGun;

        private BaseSprite _spreadGun;

        private DESoundEffect _fireWeaponSound;

        private DESoundEffect _explosionSound;

        /// <summary>
        /// While fire is held, UpdateInput fires at once and restarts this 0.2-second timer
        /// whenever it is not running, and its completion fires another volley.
        /// </summary>
        private readonly Timer _fireTimer;

        /// <summary>
        /// Started only while GameStats.HasMissile is set; each completion launches a pair of
        /// missiles.
        /// </summary>
        private readonly Timer _missileTimer;

        /// <summary>
        /// Repeating red tint from SetFlashTimer; cancelled when flashing ends, on a new flash, and
        /// on a lethal hit.
        /// </summary>
        private Glide.Tween _flashTween;

        #endregion Fields 

        #region Constructors (1) 

        public Player(string type, Vector2 position, Vector2 destPosition)
        {
            this.Position = position;
            this.StartPosition = position;
            this.DestPosition = destPosition;
            // Damage dealt to a non-boss enemy that rams the ship in CheckCollisions.
            this.Damage = 30;
            this.Health = GameStats.PlayerHealth;
            this.Velocity = Vector2.Zero;
            this._maxHealth = 100;
            this.ObjType = type;

            // State names registered here are the keys later passed to GoToState.
            AddState(INTRO, new State(Intro));
            AddState("outro", new State(Outro));
            AddState(DEAD, new State(Dead));
            AddState(ACTIVE, new State(Active));
            AddState(EXPLODING, new State(Exploding));
            AddState(IMPLODING, new State(Imploding));
            AddState("flashing", new State(Flashing));

            this._fireTimer = new Timer(0.2f).OnComplete(FireBullet);
            this._missileTimer = new Timer(1f).OnComplete(FireMissile);
            AddTimer(this._fireTimer, this._missileTimer);

            // Load builds the sprites and ends by entering INTRO, so the ship is fully set up
            // before its first update.
            Load();
        }

        #endregion Constructors 

        #region Methods (27) 

        // Public Methods (14) 

        public void Active(float deltaTime)
        {
            // Input sets Velocity first, and the position is moved before clamping, so an
            // overshoot is snapped back within the same frame.
            UpdateInput();
            this.X += this.Velocity.X * deltaTime;
            this.Y += this.Velocity.Y * deltaTime;

            //keep play from going off left and right side of screen
            if (this.X <= this.Graphic.Center.X)
            {
                // The sprite origin is centred in Load, so X is the ship's middle and the clamp
                // keeps the whole sprite on screen.
                this.X = this.Graphic.Center.X;
                this.Velocity.X = 0;
            }

            if (this.X >= DE.Camera.Width - this.Graphic.Center.X)
            {
                this.X = DE.Camera.Width - this.Graphic.Center.X;
                this.Velocity.X = 0;
            }

            //keep play from going up too far
            if (this.Y <= this.Graphic.Center.Y)
            {
                this.Y = this.Graphic.Center.Y;
                this.Velocity.Y = 0;
            }

            //keep play from going too far down
            if (this.Y >= DestPosition.Y)
            {
                // The lower limit is the intro's destination row, not the screen bottom, so the
                // ship can never drop below where it arrived.
                this.Y = DestPosition.Y;
                this.Velocity.Y = 0;
            }

            //update the possible options (minis, gun mods, etc)
            UpdateOptions(deltaTime);

            //update the shield with player if it's active
            if (this.Shield.IsActive)
            {
                this.Shield.Position = this.Position;
                this.Shield.Update(deltaTime);
            }

            // Flashing also runs Active, but ramming is checked only in ACTIVE, so the flashing
            // window after a spawn or hit takes no collision damage.
            if (GetCurrentStateName() == ACTIVE)
            {
                CheckCollisions();
            }
        }

        public void Dead(float deltaTime)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (this.Visible)
            {
                // Level 1 draws neither gun mod, level 2 the double gun, level 3 both.
                if (GameStats.LaserLevel == 2)
                {
                    this._doubleGun.Draw(spriteBatch);
                }
                else if (GameStats.LaserLevel == 3)
                {
                    this._doubleGun.Draw(spriteBatch);
                    this._spreadGun.Draw(spriteBatch);
                }
                this.Graphic.Draw(spriteBatch);

                if (this.Shield.IsActive)
                {
                    this.Shield.Draw(spriteBatch);
                }
                if (GameStats.HasLeftMini == true)
                {
                    this._leftShip.Draw(spriteBatch);
                }
                if (GameStats.HasRightMini == true)
                {
                    this._rightShip.Draw(spriteBatch);
                }
            }

            // The ship is hidden while exploding or imploding, so only the animation shows.
            if (GetCurrentStateName() == EXPLODING || GetCurrentStateName() == IMPLODING)
            {
                this._explosion.Draw(spriteBatch);
            }
        }

        public void Exploding(float deltaTime)
        {
            this._explosion.Update(deltaTime);
        }

        public void Flashing(float deltaTime)
        {
            Active(deltaTime);
        }

        public void Imploding(float deltaTime)
        {
            Hud.SetHealthBar(4);
            this._explosion.Update(deltaTime);
        }

        public void Intro(float deltaTime)
        {
            // Rises at 100 units per second; starting 200 below DestPosition, the intro lasts two
            // seconds.
            this.Y -= 100f * deltaTime;

            Hud.SetHealthBar(2);

            if (this.Y <= this.DestPosition.Y)
            {
                GoToState("flashing");
                SetFlashTimer();
            }

            // Keeps gun mods and mini-ships following the ship during the intro.
            UpdateOptions(deltaTime);
        }

        public override void Load()
        {
            Library.LoadImages(ImageHelper.ImagePath,
                "Ship",
                "ShipExplosion",
                "ShipLaser",
                "PlayerLaserExplosion",
                "PowerUpRed",
                "blackScreen",
                "PowerUpBlue",
                "PlayerHealthBarBase",
                "PlayerHealthBar",
                "ShipDoubleGun",
                "ShipMissile",
                "ShipSpreadGun",
                "ShipShield",
                "MissileExplosion"
                );

            // CenterOrigin makes Position the sprite's centre, which the clamps in Active and the
            // gun offsets rely on.
            this.Graphic = new BaseSprite("Ship", this.Position, new Vector2(40, 50), Color.White, 0.11f);
            this.Graphic.CenterOrigin();

            SetMatTransVector();
            SetBoundingBoxRect();

            this._explosion = new Animations(this);
            // Both animations cut 150-pixel frames from the same 7-by-2 sheet; "explode" is played
            // by TakeHit and "implode" by ResetPlayer.
            this._explosion.Add("explode", new SpriteSheet("ShipExplosion", this.Position, new Vector2(150), new Point(7, 2), Color.White, new Vector2(75)), 30, false, false);

            this._explosion.Add("implode", new SpriteSheet("ShipExplosion", this.Position, new Vector2(150), new Point(7, 2), Color.White, new Vector2(75)), 30, false, true, new Point(6, 1), Point.Zero);

            this._doubleGun = new BaseSprite("ShipDoubleGun", this.Position, new Vector2(22, 20), Color.White, new Vector2(11, 10), 0.12f);
            this._spreadGun = new BaseSprite("ShipSpreadGun", new Vector2(this.Position.X, this.Position.Y - this.Graphic.Center.Y), new Vector2(8, 5), Color.White, new Vector2(4, 2.5f), 0.12f);
            this.Shield = new ShipShield("ShipShield", this.Position);
            // Publishes this shield's activation for code that has no reference to the player.
            Player.ActivateShield = Shield.Activate;
            this._leftShip = new MiniShip("LeftMini", this.Position);
            this._rightShip = new MiniShip("RightMini", this.Position);

            this._fireWeaponSound = new DESoundEffect(MetallicVoid.SoundEffectDirectory + "weaponFire.wav");
            this._explosionSound = new DESoundEffect(MetallicVoid.SoundEffectDirectory + "AlienExplode.wav");

            this.IsActive = true;
            this.Visible = true;
            GoToState(INTRO);
        }

        /// <summary>
        /// The fire button is no longer read, so both timers are stopped here, as TakeHit stops
        /// them.
        /// </summary>
        public void Outro(float deltaTime)
        {
            // The fire button is no longer read, so both timers are stopped here, as TakeHit
            // stops them.
            this._fireTimer.Stop();
            this._missileTimer.Stop();

            // Points toward the screen centre each frame; normalising makes the 200-unit speed
            // below independent of distance.
            this.MoveDirection = new Vector2(DE.Camera.Width * 0.5f - this.X, DE.Camera.Height * 0.5f - this.Y);
            this.MoveDirection.Normalize();
            if (Vector2.Distance(this.Position, DE.WorldCenter) <= 10)
            {
                // Within 10 units of the centre the ship stops instead of overshooting back and
                // forth.
                this.MoveDirection = Vector2.Zero;
            }

            this.X += 200f * this.MoveDirection.X * deltaTime;
            this.Y += 200f * this.MoveDirection.Y * deltaTime;

            UpdateOptions(deltaTime);
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            // The HUD receives the raw damage before health is lowered and clamped.
            Hud.UpdateHealthBar(damage);
            GameStats.PlayerHealth -= damage;
            GameStats.DamageTaken += damage;
            if (GameStats.PlayerHealth <= 0)
            {
                // Health is floored at zero so the HUD and respawn logic never see a negative
                // value.
                GameStats.PlayerHealth = 0;
                this.Visible = false;
                GoToState(EXPLODING);

                this._fireTimer.Stop();
                this._missileTimer.Stop();

                // The red flash and its timer are cancelled and the tint restored, so the respawned
                // ship starts untinted and the timer can't make an exploding ship active.
                ClearTimer(OnFlashingComplete);
                this._flashTween.CancelAndComplete();
                this.Graphic.Tint = new Color(Color.White, 255);

                this._explosion.SetCurrent("explode", OnExplosionComplete, true);
                this._explosionSound.Play(MetallicVoid.SoundEffectGroup);
            }
            else
            {
                // Any non-lethal hit restarts the two-second flashing window.
                GoToState("flashing");
                SetFlashTimer();
            }

            return base.TakeHit(damage, playerKill);
        }

        #endregion Public Methods 

        #region Private Methods (13) 

        private void CheckCollisions()
        {
            // Broad test against enemy and boss bounding boxes first; only those then pass the
            // pixel-accurate test.
            List<MetallicVoidObject> collidedWith = this.World.CollideRectList(
                new string[] { "enemy", "boss" },
                this.BoundingBox).Cast<MetallicVoidObject>().ToList();

            foreach (var metallicVoidObject in collidedWith.ToList().Where(o => o != null))
            {
                if (DE.World.CollidePixel(this, metallicVoidObject))
                {
                    // Bosses take no ramming damage, but the ship still takes the boss's damage.
                    if (!metallicVoidObject.IsBossType())
                    {
                        metallicVoidObject.TakeHit(this.Damage, true);
                    }
                    TakeHit(metallicVoidObject.Damage);
                }
            }
        }

        private void FireBullet()
        {
            // Level 1 fires one laser from the nose, level 2 two lasers 9.5 units either side, and
            // level 3 adds two from the nose angled 30 degrees left and right; any other level
            // fires no main laser though the minis still fire.
            switch (GameStats.LaserLevel)
            {
                case 1:
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X, this.Position.Y - this.Graphic.Center.Y)));
                    break;

                case 2:
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X + 9.5f, this.Position.Y - 20)));
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X - 9.5f, this.Position.Y - 20)));
                    break;

                case 3:
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X + 9.5f, this.Position.Y - 20)));
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X - 9.5f, this.Position.Y - 20)));
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X, this.Position.Y - this.Graphic.Center.Y), MathHelper.ToRadians(30)));
                    this.World.Add(new ShipLaser("ShipLaser", new Vector2(this.Position.X, this.Position.Y - this.Graphic.Center.Y), MathHelper.ToRadians(-30)));
                    break;
            }
            if (GameStats.HasLeftMini == true)
            {
                // Minis fire from their own X with the same nose offset as the ship.
                this.World.Add(new ShipLaser("ShipLaser", new Vector2(this._leftShip.Position.X, this._leftShip.Position.Y - this.Graphic.Center.Y)));
            }
            if (GameStats.HasRightMini == true)
            {
                this.World.Add(new ShipLaser("ShipLaser", new Vector2(this._rightShip.Position.X, this._rightShip.Position.Y - this.Graphic.Center.Y)));
            }
            this._fireWeaponSound.Play(MetallicVoid.SoundEffectGroup);
        }

        private void FireMissile()
        {
            // Missiles launch in a pair 20 units either side of the ship's centre.
            this.World.Add(new ShipMissile("shipmissle", new Vector2(this.Position.X + 20, this.Position.Y)));
            this.World.Add(new ShipMissile("shipmissle", new Vector2(this.Position.X - 20, this.Position.Y)));
        }

        private void OnExplosionComplete()
        {
            this.Velocity = Vector2.Zero;
            GoToState(DEAD);
            // Lives counts spare lives: with 1 the ship respawns and drops to 0, and the next
            // death leaves it in DEAD.
            if (GameStats.Lives > 0)
            {
                SetTimer(0.5f, ResetPlayer);
            }
        }

        private void OnImplosionComplete()
        {
            this.Visible = true;
            GoToState("flashing");
            SetFlashTimer();
        }

        private void ResetPlayer()
        {
            GameStats.Lives -= 1;
            GameStats.Deaths += 1;
            // Respawn skips the intro and appears straight at the destination row with full health
            // and no shield flag.
            this.Position = this.DestPosition;
            GameStats.PlayerHealth = this._maxHealth;
            GameStats.HasShield = false;
            // The implode animation's completion, OnImplosionComplete, makes the ship visible and
            // starts flashing.
            this._explosion.SetCurrent("implode", OnImplosionComplete, true);
            GoToState(IMPLODING);
        }

        private void SetFlashTimer()
        {
            // A window still running, as when two enemies hit in the same frame, is replaced with
            // its timer and tween.
            ClearTimer(OnFlashingComplete);
            this._flashTween?.CancelAndComplete();
            this.Graphic.Tint = new Color(Color.White, 255);

            // Ends the flashing window after 2 seconds; meanwhile the tint fades to red every 0.2
            // seconds and repeats.
            SetTimer(2, OnFlashingComplete);

            this._flashTween = this.Graphic
                .FadeColorForObject(
                "Tint",
                new Color(Color.Red, 255),
                0.2f
                ).Repeat();
        }

        private void OnFlashingComplete()
        {
            // Returning to ACTIVE re-enables collision checks in Active.
            GoToState(ACTIVE);
            this._flashTween.CancelAndComplete();
            this.Graphic.Tint = new Color(Color.White, 255);
        }

        private void UpdateInput()
        {
            // Mouse button or gamepad A both count as fire.
            if (DEInput.IsLeftMouseDown() || DEInput.IsButtonDown(Buttons.A))
            {
                if (GameStats.HasMissile == true)
                {
                    if (_missileTimer.IsRunning == false)
                    {
                        _missileTimer.Start();
                    }
                }
                if (_fireTimer.IsRunning == false)
                {
                    FireBullet();
                    _fireTimer.Restart();
                }
            }
            else
            {
                // Releasing fire stops both timers, so the next press fires immediately.
                _fireTimer.Stop();
                _missileTimer.Stop();
            }

            if (InputHelper.LeftKeys.Any(DEInput.IsKeyDown) || DEInput.IsDpadLeft())
            {
                // Left wins when left and right are both held.
                Velocity.X = -GameStats.PlayerSpeed;
            }
            else if (InputHelper.RightKeys.Any(DEInput.IsKeyDown) || DEInput.IsDpadRight())
            {
                Velocity.X = GameStats.PlayerSpeed;
            }

            if (InputHelper.DownKeys.Any(DEInput.IsKeyDown) || DEInput.IsDpadDown())
            {
                // Down wins when up and down are both held.
                Velocity.Y = GameStats.PlayerSpeed;
            }
            else if (InputHelper.UpKeys.Any(DEInput.IsKeyDown) || DEInput.IsDpadUp())
            {
                Velocity.Y = -GameStats.PlayerSpeed;
            }

            if (InputHelper.LeftKeys.All(DEInput.IsKeyUp) &&
                InputHelper.RightKeys.All(DEInput.IsKeyUp) &&
                !DEInput.IsDpadLeft() &&
                !DEInput.IsDpadRight())
            {
                // An axis is zeroed only when none of its keys or dpad directions are held, so
                // movement stops on release.
                Velocity.X = 0;
            }

            if (InputHelper.UpKeys.All(DEInput.IsKeyUp) &&
                InputHelper.DownKeys.All(DEInput.IsKeyUp) &&
                !DEInput.IsDpadUp() &&
                !DEInput.IsDpadDown())
            {
                Velocity.Y = 0;
            }
        }

        private void UpdateOptions(float deltaTime)
        {
            // Gun mods are positioned from level 2 on, although the spread gun is drawn only at
            // level 3.
            if (GameStats.LaserLevel >= 2)
            {
                this._doubleGun.X = this.X;
                this._doubleGun.Y = this.Y - 3.5f;
                this._spreadGun.X = this.X;
                this._spreadGun.Y = this.Y - (this.Graphic.Center.Y);
            }

            if (GameStats.HasLeftMini == true)
            {
                // Minis sit 50 units either side of the ship and are updated through their own
                // Active.
                this._leftShip.X = this.X - 50;
                this._leftShip.Y = this.Y;
                this._leftShip.Active(deltaTime);
            }

            if (GameStats.HasRightMini == true)
            {
                this._rightShip.X = this.X + 50;
                this._rightShip.Y = this.Y;
                this._rightShip.Active(deltaTime);
            }
        }

        #endregion Private Methods 
    }
}
