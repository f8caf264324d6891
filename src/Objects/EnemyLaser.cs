/*
 * Enemy projectile that flies in a straight line at constant speed, damages the player on pixel
 * contact, and removes itself once it is off screen. One constructor aims it at a player's current
 * position. The other takes an explicit rotation and direction. Both set defaults and then call
 * Load, which chooses the sprite size from ObjType and may raise Damage and Speed. Added switches
 * it to the active state, whose update moves it and runs the hit and bounds checks.
 */
using System;
using Engine;
using Helpers;
using MvUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Objects
{
    public class EnemyLaser : Enemy
    {
        /// <summary>
        /// Sprite rotation in radians. It is fixed at construction and applied in Load.
        /// </summary>
        private float rot;
        private readonly float _layerDepth;

        public EnemyLaser(string type, Vector2 positionIn, Player target, float layerDepth = 0.13f)
        {
            ObjType = type;
            Position = positionIn;
            _layerDepth = layerDepth;

            Speed = 450f;
            Damage = 20;

            // The rotation is the angle of the vector from the target to the laser, plus 90
            // degrees. The movement direction is the opposite vector, normalized to unit length.
            rot = (float)Math.Atan2(Y - target.Y, X - target.X) + MathHelper.ToRadians(90f);
            MoveDirection = new Vector2(target.X - X, target.Y - Y);
            MoveDirection.Normalize();

            Load();
        }

        public EnemyLaser(string type, Vector2 positionIn, float rotation, float moveX, float moveY, float layerDepth = 0.13f)
        {
            ObjType = type;
            Position = positionIn;
            _layerDepth = layerDepth;

            Speed = 450f;
            Damage = 20;

            rot = rotation;
            // Only the ratio of the two components matters after normalizing. For example, (3, 4)
            // becomes (0.6, 0.8).
            MoveDirection = new Vector2(moveX, moveY);
            MoveDirection.Normalize();

            Load();
        }

        public override void Load()
        {
            // Each type name is also the texture asset name. Only BigGunsBigLaser changes the
            // stats, raising them to 50 damage and 900 speed.
            switch (ObjType)
            {
                case "EnemyLaser":
                    Graphic = new BaseSprite(ObjType, Position, new Vector2(4, 20), Color.White, _layerDepth);
                    break;

                case "EnemyDoubleLaser":
                    Graphic = new BaseSprite(ObjType, Position, new Vector2(19, 20), Color.White, _layerDepth);
                    break;

                case "BigGunsLaser":
                    Graphic = new BaseSprite(ObjType, Position, new Vector2(14, 20), Color.White, _layerDepth);
                    break;

                case "BigGunsBigLaser":
                    Graphic = new BaseSprite(ObjType, Position, new Vector2(20, 54), Color.White, _layerDepth);
                    Damage = 50;
                    Speed = 900f;
                    break;

                default:
                    break;
            }

            // The centered origin makes the sprite rotate around its middle.
            Graphic.CenterOrigin();
            Graphic.Rotation = rot;
            SetMatTransVector();
            SetBoundingBoxRect();
        }

        public override void Added()
        {
            IsActive = true;
            Visible = true;

            GoToState(ACTIVE);
        }

        public override void Active(float deltaTime)
        {            
            // Speed is in pixels per second. At 450 and a 0.02 s frame, the laser moves 9 px along
            // its unit direction.
            X += MoveDirection.X * (Speed * deltaTime);
            Y += MoveDirection.Y * (Speed * deltaTime);

            // The laser is destroyed right after a hit, so each laser damages the player at most
            // once.
            MetallicVoidObject player = DE.World.CollideRect("player", BoundingBox) as MetallicVoidObject;

            if (player != null && player.GetCurrentStateName().Equals(ACTIVE))
            {
                if (DE.World.CollidePixel(this, player))
                {
                    player.TakeHit(Damage);

                    Destroy();
                }
            }

            //if the laser if off screen delete it
            if (Graphic.X < -Graphic.Width || Graphic.X > (DE.Camera.Width + Graphic.Width) || Graphic.Y < -Graphic.Height || Graphic.Y > (DE.Camera.Height + Graphic.Height))
            {
                // A laser is removed once it is more than one sprite width or height past a camera
                // edge.
                IsActive = false;
                Destroy();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Graphic.Draw(spriteBatch);
        }

    }
}
