/*
 * Destructible turret attached to an owner object. It stores a rotation and fires lasers along it.
 * When its health reaches zero it explodes, damages its owner and reports its death through an
 * optional callback. Load starts it in the intro state, which does nothing, and TakeHit ignores
 * hits until the turret is in the active state. While exploding, the animation updates and draws;
 * when it finishes, OnExplosionComplete deactivates the turret and invokes the callback.
 */
using System;
using Engine;
using Helpers;
using Metallic_Void;
using MvUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Objects
{
    public class Turret : Enemy
    {
        /// <summary>
        /// Hit with the turret's Damage of 12 when the turret is destroyed.
        /// </summary>
        private readonly MetallicVoidObject _owner;
        private Action<Turret> _onDeath;
        private float _rot;
        public Turret(string type, Vector2 positionIn, Vector2 moveDirectionIn, MetallicVoidObject ownerIn, Action<Turret> onDeathCallback = null, float rotationIn = 0)
        {
            Position = positionIn;
            ObjType = type;
            _rot = rotationIn;
            MoveDirection = moveDirectionIn;

            Health = 200;
            _owner = ownerIn;
            Damage = 12;

            _onDeath = onDeathCallback;

            Load();
        }

        public override void Load()
        {
            Graphic = new BaseSprite("SpikeTurret", Position, new Vector2(12, 30), Color.White, new Vector2(6, 15), 0.12f);
            // Applied only after Graphic exists, because the Rotation setter ignores writes while
            // Graphic is null.
            Rotation = _rot;
            SetMatTransVector();
            SetBoundingBoxRect(new Rectangle(0, 0, Graphic.Width, Graphic.Height));

            Explosion = new Animations(this);
            // Explosion sheet of 7 by 2 frames, each 75 px square, with its origin at the center.
            Explosion.Add("explode", new SpriteSheet("SpikeTurretExplosion", Position, new Vector2(75), new Point(7, 2), Color.White, new Vector2(37.5f), 0.12f), 30, false, false);
            IsActive = true;
            Visible = true;
            GoToState(INTRO);
        }

        public override void Intro(float deltaTime)
        {
        }

        public override void Active(float deltaTime)
        {
            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Update(deltaTime);
            }
        }

        public override void Exploding(float deltaTime)
        {
            Explosion.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {   
            if(Visible)
                Graphic.Draw(spriteBatch);

            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            // Hits in the intro or exploding state change nothing and return false.
            if (GetCurrentStateName() != ACTIVE) return false;

            Health -= damage;

            // For example, 200 health survives nine hits of 20 and explodes on the tenth. The
            // killing hit skips the base logic and returns the owner's TakeHit result instead.
            if (Health <= 0)
            {
                Visible = false;
                Explosion.SetCurrent("explode", OnExplosionComplete, false, Graphic.Rotation);
                GoToState(EXPLODING);

                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);

                return _owner.TakeHit(Damage);
            }

            return base.TakeHit(damage, playerKill);
        }

        public void FireLaser()
        {
            // Subtracting 90 degrees turns the sprite rotation into a travel direction. Rotation 0
            // gives (cos −90°, sin −90°) = (0, −1), which is straight up the screen.
            World.Add<EnemyLaser>(new EnemyLaser("EnemyLaser", Position,
                Graphic.Rotation, (float)Math.Cos(Graphic.Rotation - MathHelper.ToRadians(90f)), (float)Math.Sin(Graphic.Rotation - MathHelper.ToRadians(90f))));
        }

        protected override void OnExplosionComplete()
        {
            IsActive = false;

            if (_onDeath != null)
                _onDeath(this);
        }

        public float Rotation
        {
            get { return Graphic.Rotation; }
            // Writes made before Graphic exists are dropped. That is why the constructor keeps the
            // value in _rot and Load applies it.
            set { if(Graphic == null) return; Graphic.Rotation = value; }

        }
    }
}
