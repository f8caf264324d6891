/*
 * Collectible item that spins in place and vanishes when hit. TakeHit plays an optional sound,
 * deactivates and destroys the item, then returns the base hit logic's result.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;

namespace Objects
{
    public class PickUp : MetallicVoidObject
    {
        #region private members

        /// <summary>
        /// Not assigned in this class, so the null-conditional call in TakeHit plays nothing unless
        /// the sound is set.
        /// </summary>
        private SoundEffect pickupSound;

        #endregion

        public PickUp(string type, Vector2 positionIn)
        {
            ObjType = type;
            Position = positionIn;

            this.Load();
        }

        #region interface overrides

        public override void Load()
        {
            // 36 px sprite with its origin at 18, the center, so the rotation in Active spins it
            // in place.
            Graphic = new BaseSprite("", base.Position, new Vector2(36), Color.White, new Vector2(18));
            SetMatTransVector();
            SetBoundingBoxRect();
            IsActive = true;
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            //play pickup sound
            pickupSound?.Play(GameSettings.SoundEffectVolume, 0, 0);

            IsActive = false;
            Destroy();

            return base.TakeHit(damage, playerKill);
        }

        public void Active(float deltaTime)
        {
            // Spins at 4 radians per second.
            this.Graphic.Rotation += 4f * deltaTime;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            this.Graphic.Draw(spriteBatch);
        }
        #endregion

    }
}
