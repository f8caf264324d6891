/*
 * A turret fixed to an owner object at a constant offset, moving with the owner each frame. While
 * the owner's state is "phaseone" and IsCharging is true, it advances two charge sprites. When
 * both finish, FireLaser spawns a laser and starts charging again. The charge sprites advance only
 * while IsCharging is true, which FireLaser or code outside this class sets. When destroyed, the
 * turret passes damage on to its owner, and after its explosion it goes inactive and reports
 * itself through the optional death callback.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using Metallic_Void;
using Point = Microsoft.Xna.Framework.Point;

namespace Objects
{
    public class DoubleGun : Enemy
    {
        /// <summary>
        /// Offset from the owner's Position. It is applied on construction and again every Active
        /// and Exploding frame.
        /// </summary>
        public Vector2 PositionOffset;
        private MetallicVoidObject _owner;
        private Action<DoubleGun> _onDeath;
        private SpriteSheet leftChargeAnimation;
        private SpriteSheet rightChargeAnimation;
        public bool IsCharging;

        /// <summary>
        /// Leaves the owner unset and skips Load, so such a gun must not reach Active or Exploding,
        /// which read _owner.
        /// </summary>
        public DoubleGun(){}

        public DoubleGun(string type, Vector2 positionIn, MetallicVoidObject ownerIn, Vector2 offset, Action<DoubleGun> onDeathCallback = null)
        {
            ObjType = type;
            Health = 150;
            _owner = ownerIn;
            _onDeath = onDeathCallback;
            Damage = 10;
          PositionOffset = offset;
            Position = positionIn + PositionOffset;
            FireDelay = 2;
            FireTimer = 0;
            IsCharging = false;
            Load();
        }

        public override void Load()
        {
            // The body sprite is tinted with fully transparent black.
            Graphic = new BaseSprite("BigGunsGun", Position, new Vector2(31, 38), new Color(0,0,0,0), .1f);
            Graphic.CenterOrigin();
            SetMatTransVector();
            SetBoundingBoxRect();

            leftChargeAnimation = new SpriteSheet("LaserCharge", Position, new Vector2(20), new Point(6, 2),
                Color.White, new Vector2(5, -10));
            rightChargeAnimation = new SpriteSheet("LaserCharge", Position, new Vector2(20), new Point(6, 2),
                Color.White, new Vector2(15, -10));

            // The charge time is fixed at 150 ms per frame instead of depending on the wave.
            leftChargeAnimation.millisecondsPerFrame = 150;
            rightChargeAnimation.millisecondsPerFrame = 150;

            Explosion = new Animations(this);
            Explosion.Add("explode",
                new SpriteSheet("BigGunsSmallGunExplosion", Position, new Vector2(60,120), new Point(7, 2), Color.White,
                    new Vector2(30,60), .105f), 50, false, false);

        }

        /// <summary>
        /// Added is what makes the gun active and visible once it enters the world.
        /// </summary>
        public override void Added()
        {
            IsActive = true;
            Visible = true;
        }

        public override void Active(float deltaTime)
        {
            Position = _owner.Position + PositionOffset;
           
            // The charge only advances while the owner is in its "phaseone" state. FireLaser below
            // still runs every frame and fires whenever CanFire is set.
            if (_owner.GetCurrentStateName() == "phaseone" && IsCharging)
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
                    IsCharging = false;
                    leftChargeAnimation.ResetSheet();
                    rightChargeAnimation.ResetSheet();
                }
            }
            FireLaser();
        }

        /// <summary>
        /// The explosion keeps following the owner while it plays.
        /// </summary>
        public override void Exploding(float deltaTime)
        {
            Position = _owner.Position + PositionOffset;
            Explosion.Update(deltaTime);
        }

        private void FireLaser()
        {
            if (CanFire)
            {
                // Uses the laser constructor that takes numeric values instead of a target player.
                World.Add(new EnemyLaser("BigGunsLaser", Position, 0f, 0f, 1f, .1f));
                CanFire = false;
                IsCharging = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Graphic.Draw(spriteBatch);
            }
            // After death the state is EXPLODING, so the charge sprites stop drawing even if
            // IsCharging is still true.
            if (IsCharging && GetCurrentStateName() != EXPLODING)
            {
                leftChargeAnimation.Draw(spriteBatch);
                rightChargeAnimation.Draw(spriteBatch);
            }
            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }
        /// <summary>
        /// On the killing hit, the gun hides, explodes and returns the owner's TakeHit result for
        /// this gun's Damage of 10, so base.TakeHit is skipped for this gun. Non-lethal hits only
        /// lower Health and return base.TakeHit.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;
            if (Health <= 0)
            {
                Visible = false;
                Explosion.SetCurrent("explode", OnExplosionComplete);
                GoToState(EXPLODING);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
                return _owner.TakeHit(Damage);
            }
            return base.TakeHit(damage, playerKill);
        }

        /// <summary>
        /// Runs when the explosion animation ends. It clears IsActive and then passes this gun to
        /// the death callback, if one was given.
        /// </summary>
        protected override void OnExplosionComplete()
        {
            IsActive = false;
            if (_onDeath != null)
            {
                _onDeath(this);
            }
        }
    }
}
