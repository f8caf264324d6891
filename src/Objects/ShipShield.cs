/*
 * Represents the ship's shield as an object with 101 health whose tint dims as it takes hits. Each
 * TakeHit subtracts the damage and lowers the green, blue and alpha tint channels by 25. When
 * health reaches zero or below, the shield deactivates and clears GameStats.HasShield. It then
 * defers to the base TakeHit for the return value.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Objects
{
    public class ShipShield: MetallicVoidObject
    {
        public ShipShield(string type, Vector2 positionIn)
        {
            // At 10 damage per hit, the eleventh hit takes health from 1 to -9 and switches the
            // shield off.
            Health = 101;
            Position = positionIn;
            ObjType = type;
            StartPosition = positionIn;

            Load();
        }

        public override void Load()
        {
            Graphic = new BaseSprite("ShipShield", Position, new Vector2(80, 110), Color.White, new Vector2(40, 55));

            //To keep our code where we already had it, 
            //I grabbed the Matrix & trans vector here.
            SetMatTransVector();
            SetBoundingBoxRect();
        }

        public void Active(float deltaTime)
        {
            Graphic.Position = Position;
        }

        public override void Activate()
        {
            IsActive = true;
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            Health -= damage;

            // Each hit lowers green, blue and alpha by 25 while red stays the same, so the shield
            // turns redder and more transparent.
            Graphic.Tint.G -= 25;
            Graphic.Tint.B -= 25;
            Graphic.Tint.A -= 25;

            if (Health <= 0)
            {
                IsActive = false;
                MvUtils.GameStats.HasShield = false;
            }

            return base.TakeHit(damage, playerKill);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Graphic.Draw(spriteBatch);
        }
    }
}
