/*
 * Moves a player laser at 700 units per second along its direction, testing enemies and bosses
 * each frame with a box check and then a pixel check. When a target's TakeHit returns true, the
 * laser hides, plays its explosion at the collision point and destroys itself when the animation
 * ends. A laser that misses is destroyed once it is two sprite heights above the top of the
 * screen.
 */
namespace Objects
{
    using Engine;
    using MvUtils;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using System;
    using System.Linq;

    public class ShipLaser : MetallicVoidObject
    {
        #region Fields (2) 

        private float rot;

        private Animations explosion;

        #endregion Fields 

        #region Constructors (2) 

        public ShipLaser(string type, Vector2 positionIn)
        {
            this.ObjType = type;
            this.Position = positionIn;
            // -90 degrees points straight up in screen space, where Y grows downward.
            this.rot = MathHelper.ToRadians(-90);
            this.MoveDirection = new Vector2(0, -1);
            this.MoveDirection.Normalize();

            Load();
        }

        public ShipLaser(string type, Vector2 positionIn, float rotation)
        {
            this.ObjType = type;
            this.Position = positionIn;
            // The given angle is measured from straight up: +30 degrees becomes -60, giving
            // direction (0.5, -0.866), up and to the right.
            this.rot = rotation - MathHelper.ToRadians(90);
            this.MoveDirection = new Vector2((float)Math.Cos(rot), (float)Math.Sin(rot));
            this.MoveDirection.Normalize();

            Load();
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (6) 

        public void Active(float deltaTime)
        {
            this.X += this.MoveDirection.X * (this.Speed * deltaTime);
            this.Y += this.MoveDirection.Y * (this.Speed * deltaTime);

            CheckCollisions();

            // Only the height above the screen is checked for removal.
            if (this.Y < -(this.Graphic.Height * 2))
            {
                this.IsActive = false;
                Destroy();
            }
        }

        /// <summary>
        /// Entering ACTIVE when added to the world starts movement and collision checks.
        /// </summary>
        public override void Added()
        {
            this.IsActive = true;
            this.Visible = true;
            GoToState(ACTIVE);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (this.Visible)
            {
                this.Graphic.Draw(spriteBatch);
            }

            if (GetCurrentStateName() == EXPLODING)
            {
                this.explosion.Draw(spriteBatch);
            }
        }

        public void Exploding(float deltaTime)
        {
            this.explosion.Update(deltaTime);
        }

        public override void Load()
        {
            // Speed 700 and damage 15 are set here, so both constructors share them.
            this.Speed = 700;
            this.Damage = 15;
            this.Graphic = new BaseSprite("ShipLaser", this.Position, new Vector2(4, 20), Color.White, new Vector2(2, 10), 0.03f);

            // Adds back the 90 degrees subtracted in the constructors, so the vertical sprite
            // lines up with its travel direction.
            this.Graphic.Rotation = this.rot + MathHelper.ToRadians(90);

            SetMatTransVector();
            SetBoundingBoxRect();

            this.explosion = new Animations(this);
            // A 30-pixel explosion cut from a 7-by-2 sheet, positioned at the hit when played.
            this.explosion.Add("explode", new SpriteSheet("PlayerLaserExplosion", Vector2.Zero, new Vector2(30), new Point(7, 2), Color.White, new Vector2(15), 0.03f), 15, false, false);

            AddState(ACTIVE, new State(Active));
            AddState(EXPLODING, new State(Exploding));
        }

        public override void Removed()
        {
        }

        #endregion Methods 

        #region Other Methods (2) 

        private void CheckCollisions()
        {
            var collidedWith = World.CollideRectList(new string[] { "enemy", "boss" }, BoundingBox).Cast<MetallicVoidObject>().ToList();

            if (!collidedWith.Any())
            {
                return;
            }

            foreach (var metallicVoidObject in collidedWith.ToList().Where(o => o != null))
            {
                if (DE.World.CollidePixel(this, metallicVoidObject))
                {
                    // The explosion plays only when the target's TakeHit returns true.
                    if (metallicVoidObject.TakeHit(this.Damage, true))
                    {
                        this.explosion.SetCurrent("explode", OnExplosionComplete, true, position: Collision.CollisionPoint);
                        this.Visible = false;
                        GoToState(EXPLODING);
                    }
                }
            }
        }

        private void OnExplosionComplete()
        {
            this.IsActive = false;
            Destroy();
        }

        #endregion
    }
}
