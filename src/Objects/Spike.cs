/*
 * Runs a boss fight in stages through a state machine. The boss spins down to y = 200 while
 * invulnerable, then in IMMUNE its eight turrets are pushed out to a 60 px ring around it. In
 * PHASEONE the turrets orbit the spinning boss and fire lasers, the boss circles the screen edges
 * between volleys, and only hits that are not player kills hurt it. After every turret dies, a
 * spike-expand animation leads into PHASETWO, where the boss bounces off the edges with camera
 * shake and loses 2 health per hit. At 150 health PHASETHREE begins spawning small spikes on a
 * timer, and death stops the spawns, removes the small spikes and repeats an explosion sound until
 * the animation ends.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Glide;
using Metallic_Void;
using Metallic_Void.Objects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Utils;

#endregion

namespace Objects
{
    public class Spike : Boss
    {
        /// <summary>
        /// This second sprite is drawn only in PHASETWO and PHASETHREE, and Active keeps it on the
        /// base's position and rotation.
        /// </summary>
        private BaseSprite _spikes;
        /// <summary>
        /// Filled once in Load, handed to the world in Added, and set to null when the explosion
        /// completes.
        /// </summary>
        public List<Turret> Turrets;

        /// <summary>
        /// The number of live turrets, counted down by OnTurretDeath. PHASEONE ends when it reaches
        /// zero, and Immune compares it with how many turrets have reached the ring.
        /// </summary>
        public int TurretCount;
        /// <summary>
        /// The latest camera-shake tween; a new shake starts only after this one has no time left.
        /// </summary>
        private Tween _bounceTween;

        private double _explosionSoundTimer;
        /// <summary>
        /// Set 0.4 s after each laser volley. While it is true, PHASEONE spins and moves the boss,
        /// and it is cleared again after one full -360° turn.
        /// </summary>
        private bool _isRotate;

        public Spike(string type, Vector2 position, Action onBossKilledCallback) : base(onBossKilledCallback)
        {
            ObjType = type;
            Position = position;
            DestPosition = new Vector2(DE.Camera.Center.X, 200);
            Damage = 30;
            Health = 390;
            PointValue = 1000;
            // Intro multiplies this by the unit MoveDirection for a 150 px/s descent, and PHASEONE
            // starts from the same value, so the boss first heads down.
            Velocity = new Vector2(0, 150);
            Speed = .5f;
            _explosionSoundTimer = 0;
            FireTimer = 0;
            _isRotate = false;
            Load();
        }


        public override void Load()
        {
            Graphic = new BaseSprite("SpikeBase", Position, new Vector2(150), Color.White, new Vector2(75), .11f);
            _spikes = new BaseSprite("SpikeSpikes", Position, new Vector2(200), Color.White, new Vector2(100), .12f);
            HealthBar = new BossHealth(new Vector2(DE.Camera.Center.X, 30), this);

            Animations = new Animations(this);
            Animations.Add("expandspikes", new SpriteSheet("SpikeSpikeExpand", Position, new Vector2(200),
                new Point(5, 1), Color.White, new Vector2(100), .12f), 100, false);
            Animations.Add("explode", new SpriteSheet("SpikeExplosion", Position, new Vector2(300),
                new Point(6, 2), Color.White, new Vector2(150), .11f), 200, false);
            Turrets = new List<Turret>();
            SetMatTransVector();
            // The box is set to the base sprite's full 150 px size.
            SetBoundingBoxRect(new Rectangle(0, 0, Graphic.Width, Graphic.Height));
            MoveDirection = new Vector2(0, DestPosition.Y - Y);
            MoveDirection.Normalize();
            CreateTurrets();
        }

        /// <summary>
        /// Slot order matters. UpdateTurrets places slot n at n*45° around the boss from straight
        /// up, as IMMUNE pushes it out, and OnTurretDeath nulls a slot instead of removing it, so
        /// later slots keep their angles.
        /// </summary>
        private void CreateTurrets()
        {
            Turrets.Add(new Turret("enemy", Position, new Vector2(0, -1), this, OnTurretDeath, 0f));
            Turrets.Add(new Turret("enemy", Position, new Vector2(0.707f, -0.707f), this, OnTurretDeath,
                MathHelper.ToRadians(45)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(1, 0f), this, OnTurretDeath,
                MathHelper.ToRadians(90)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(0.707f, 0.707f), this, OnTurretDeath,
                MathHelper.ToRadians(135)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(0f, 1f), this, OnTurretDeath,
                MathHelper.ToRadians(180)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(-0.707f, 0.707f), this, OnTurretDeath,
                MathHelper.ToRadians(225)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(-1, 0f), this, OnTurretDeath,
                MathHelper.ToRadians(270)));
            Turrets.Add(new Turret("enemy", Position, new Vector2(-0.707f, -0.707f), this, OnTurretDeath,
                MathHelper.ToRadians(315)));
            TurretCount = 8;
        }

        /// <summary>
        /// The boss starts invulnerable, and every turret is put into the world with it before
        /// INTRO.
        /// </summary>
        public override void Added()
        {
            IsActive = true;
            Visible = true;
            IsInvulnerable = true;
            World.AddList(Turrets);
            GoToState(INTRO);
        }


        public override void Intro(float deltaTime)
        {
            Y += MoveDirection.Y*Velocity.Y*deltaTime;
            Graphic.Rotation += 5*deltaTime;
            // Rotation wraps to 0 once it passes 360° and then grows again from there.
            if (MathHelper.ToDegrees(Graphic.Rotation) > 360)
                Graphic.Rotation = 0;
            if (Y >= DestPosition.Y)
            {
                MoveDirection = Vector2.Zero;
                Y = DestPosition.Y;
                // Exactly 0° holds only on the frame the wrap resets it, so after arriving the
                // boss keeps spinning in place until its next wrap, under about 1.26 s at 5 rad/s,
                // and then enters IMMUNE.
                if (MathHelper.ToDegrees(Graphic.Rotation) == 0)
                    GoToState(IMMUNE);
            }
            // Active turrets stay on the boss's center during the descent, so the IMMUNE push-out
            // starts from there.
            foreach (var turret in Turrets.Where(t => t.IsActive))
            {
                turret.Position = Position;
            }
            HealthBar.SetHealthBar(3);
            Active(deltaTime);
        }

        public override void Active(float deltaTime)
        {
            // The spikes sprite follows the base only in the two later phases, the same states in
            // which Draw shows it.
            if (GetCurrentStateName() == PHASETWO || GetCurrentStateName() == PHASETHREE)
            {
                _spikes.Position = Position;
                _spikes.Rotation = Graphic.Rotation;
            }
        }

        public override void PhaseOne(float deltaTime)
        {
            if (_isRotate)
            {
                Graphic.Rotation += -4*deltaTime;
                X += Velocity.X*deltaTime;
                Y += Velocity.Y*deltaTime;

                // Each edge clamps the boss and turns it 90°: down, then left along the bottom, up
                // the left side and right along the top, which is clockwise on screen. The margins
                // are the origin at the bottom and right, 75 px at the left and 150 px at the top.
                if (Y > DE.Camera.Height - Graphic.Origin.Y)
                {
                    Y = DE.Camera.Height - Graphic.Origin.Y;
                    Velocity.X = -150;
                    Velocity.Y = 0;
                }
                if (X < 75)
                {
                    X = 75;
                    Velocity.X = 0;
                    Velocity.Y = -150;
                }
                if (Y < 150)
                {
                    Y = 150;
                    Velocity.X = 150;
                    Velocity.Y = 0;
                }
                if (X > DE.Camera.Width - Graphic.Origin.X)
                {
                    X = DE.Camera.Width - Graphic.Origin.X;
                    Velocity.X = 0;
                    Velocity.Y = 150;
                }
            }
            // At -4 rad/s one full turn takes about 1.57 s, after which the spin and movement stop
            // and the turrets fire. Rotation changes only while _isRotate is true, so this can
            // only trip after a rotating frame.
            if (MathHelper.ToDegrees(Graphic.Rotation) <= -360)
            {
                Graphic.Rotation = 0;
                _isRotate = false;
                FireLasers();
            }

            // With every turret dead, the boss returns to IMMUNE, whose update only advances this
            // animation because TurretCount is 0. The animation's completion callback then starts
            // PHASETWO.
            if (TurretCount == 0)
            {
                GoToState(IMMUNE);
                Animations.SetCurrent("expandspikes", OnSpikeExpandComplete,rotation:Graphic.Rotation);
                return;
            }

            UpdateTurrets(deltaTime);
            Active(deltaTime);
        }

        public override void PhaseTwo(float deltaTime)
        {
            Bounce(deltaTime);
            Active(deltaTime);
            if (Health <= 150)
            {
                GoToState(PHASETHREE);
                // One small spike spawns at once, then more on a 3 s timer that TakeHit clears at
                // death. The state change means this block runs only once.
                World.Add(EnemyFactory.CreateNewEnemy(EnemyType.SmallSpike, Position));
                SetTimer(3f, AddSmallSpike, true);
            }
        }

        public override void PhaseThree(float deltaTime)
        {
            Bounce(deltaTime);
            Active(deltaTime);
        }

        public override void Exploding(float deltaTime)
        {
            Animations.Update(deltaTime);
        }

        public override void Immune(float deltaTime)
        {
            Animations.Update(deltaTime);
            if (TurretCount <= 0) return;
            int i = 0;
            foreach (Turret turret in Turrets)
            {
                // Each step is one MoveDirection per frame, not scaled by deltaTime, so a unit
                // direction takes about 60 frames to reach the 60 px ring. Turrets already at the
                // ring are counted again every frame, since their distance still passes.
                turret.Position += turret.MoveDirection;
                if (Vector2.Distance(turret.Position, Position) >= 60)
                {
                    turret.MoveDirection = Vector2.Zero;
                    turret.GoToState(ACTIVE);
                    i += 1;
                }
            }
            // Only when every live turret is out on the ring does the boss fire and begin
            // PHASEONE.
            if (i != TurretCount) return;
            FireLasers();
            GoToState(PHASEONE);
        }

        private void Bounce(float deltaTime)
        {
            Graphic.Rotation += -6*deltaTime;
            X += Velocity.X*deltaTime;
            Y += Velocity.Y*deltaTime;

            // Each edge flips the matching velocity component and shakes the camera toward that
            // side. Unlike PHASEONE, the top margin here is 75 px.
            if (Y > DE.Camera.Height - Graphic.Origin.Y)
            {
                Velocity.Y *= -1;
                BounceScreen(BounceSide.BOTTOM);
            }
            if (X < 75)
            {
                Velocity.X *= -1;
                BounceScreen(BounceSide.LEFT);
            }
            if (Y < 75)
            {
                Velocity.Y *= -1;
                BounceScreen(BounceSide.TOP);
            }
            if (X > DE.Camera.Width - Graphic.Origin.X)
            {
                Velocity.X *= -1;
                BounceScreen(BounceSide.RIGHT);
            }
        }

        private void BounceScreen(BounceSide side)
        {
	        if (_bounceTween != null && _bounceTween.TimeRemaining > 0) return;
            var camera = DE.Camera;
            float x = 0;
            float y = 0;
            switch (side)
            {
                case BounceSide.RIGHT:
                    // The camera jumps a few pixels toward the wall that was hit, and the tween
                    // then eases it back to (0, 0) over 0.5 s.
                    x = camera.X + UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    y = camera.Y;
                    break;
                case BounceSide.LEFT:
                    x = camera.X - UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    y = camera.Y;
                    break;
                case BounceSide.TOP:
                    x = camera.X;
                    y = camera.Y - UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    break;
                case BounceSide.BOTTOM:
                    x = camera.X;
                    y = camera.Y + UtilityFunctions.ThreadSafeRandom.Next(5, 10);
                    break;
            }

            _bounceTween = 
                DE.GameTweener.Tween<Camera>(camera, new {X = 0, Y = 0}, .5f).From(new {X = x, Y = y}).Ease(Ease.BounceInOut);
        }

        private void FireLasers()
        {
			// Slots of dead turrets are null and are skipped, and the loop runs over a copied
			// list.
			foreach (Turret turret in Turrets.Where(turret => turret != null).ToList())
			{
				turret.FireLaser();
			}

	        // This timer is what restarts PHASEONE's spin and movement after each volley.
	        SetTimer(.4f, () => { _isRotate = true; });
        }

        private void UpdateTurrets(float deltaTime)
        {

            // i advances even past null slots, so each surviving turret keeps its n*45° angle. For
            // example, slot 2 sits at Rotation + 0°, 60 px out, to the right as IMMUNE pushed it.
            float i = 0;
            foreach (Turret turret in Turrets.ToList())
            {
                if (turret != null)
                {
                    double angle = (Graphic.Rotation + MathHelper.ToRadians(i - 90));
                    // The turret's own rotation is the slot angle without the -90° offset used for
                    // its position, so slot 0 has the boss's rotation.
                    turret.Rotation = (Graphic.Rotation + MathHelper.ToRadians(i));
                    turret.X = (float)Math.Round(Position.X + (60 * Math.Cos(angle)), 3);
                    turret.Y = (float)Math.Round(Position.Y + (60 * Math.Sin(angle)), 3);
                    turret.Update(deltaTime);
                }
                i += 45;
            }
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            // Damage depends on state. PHASEONE takes the full damage only from hits that are not
            // player kills and returns before the death check. PHASETWO and PHASETHREE lose a flat
            // 2 per hit whatever the damage, so 150 health takes up to 75 hits, and every other
            // state ignores hits.
            switch (GetCurrentStateName())
            {
                case PHASEONE:
                    if (!playerKill)
                    {
                        Health -= damage;
                        HealthBar.UpdateHealthBar(Health);
                        return true;
                    }
                    return false;
                case PHASETWO:
                case PHASETHREE:
                    Health -= 2;
                    HealthBar.UpdateHealthBar(Health);
                    break;
                default:
                    return false;
            }

            // Score is added on any killing hit here; playerKill is not checked.
            if (Health <= 0)
            {
                Health = 0;
                Visible = false;
                GoToState(EXPLODING);
                Animations.SetCurrent("explode", OnExplosionComplete,rotation:Graphic.Rotation);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
                // The explosion sound repeats on a 0.3 s timer until OnExplosionComplete clears
                // it.
                SetTimer(.3f, PlayExplosionSound, true);
                World.Add(new FloatingText("text", new Vector2(X - 10, Y - 30), "OCRAStd20", Convert.ToString(PointValue), Color.White));
                GameStats.Score += PointValue;
                ClearTimer(AddSmallSpike);
                World.RemoveList<SmallSpike>();
            }
            return base.TakeHit(damage, playerKill);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (GetCurrentStateName() == PHASETWO || GetCurrentStateName() == PHASETHREE)
                _spikes.Draw(spriteBatch);
            // The animations draw in IMMUNE, for the spike expansion, and in EXPLODING.
            if (GetCurrentStateName() == IMMUNE || GetCurrentStateName() == EXPLODING)
                Animations.Draw(spriteBatch);
            if (Visible)
                Graphic.Draw(spriteBatch);
            // The health bar draws in every state, even while the boss is hidden.
            HealthBar.Draw(spriteBatch);
        }

	    private void AddSmallSpike()
	    {
		    World.Add(EnemyFactory.CreateNewEnemy(EnemyType.SmallSpike, Position));
	    }

        private void OnTurretDeath(Turret turret)
        {
            TurretCount -= 1;
            // The count and the null slots must stay in step: Immune and PHASEONE read
            // TurretCount, while UpdateTurrets and FireLasers skip the nulls.
            Turrets[Turrets.IndexOf(turret)] = null;
        }

		private void OnSpikeExpandComplete()
		{
			GoToState(PHASETWO);
			IsInvulnerable = false;
			int[] dir = {-350, 350};
			// Each component picks -350 or 350 on its own, so PHASETWO starts along one of four
			// diagonals.
			Velocity.X = dir[DE.Random.Next(0, 2)];
			Velocity.Y = dir[DE.Random.Next(0, 2)];
		}

	    protected override void OnExplosionComplete()
        {
            GoToState(DEAD);
            IsActive = false;
            Turrets.Clear();
            // The list is dropped only after DEAD is set and the boss is inactive, and the sound
            // timer is stopped before Destroy.
            Turrets = null;
            ClearTimer(PlayExplosionSound);
            Destroy();
        }

        /// <summary>
        /// Records which wall the boss hit, so BounceScreen can pick the direction of the camera
        /// shake.
        /// </summary>
        private enum BounceSide
        {
            RIGHT,
            LEFT,
            TOP,
            BOTTOM
        }
    }
}
