/*
 * Small ship sprite drawn at half scale at the object's position. Load sets up no collision box or
 * state. Active only copies the object position onto the sprite.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;

namespace Objects
{
    public class MiniShip : MetallicVoidObject
    {
        public MiniShip(string type, Vector2 positionIn)
        {
            ObjType = type;
            Position = positionIn;
            Load();
        }

        public override void Load()
        {            
            // Origin (20, 25) is the center of the 40 by 50 frame, so scaling and rotation happen
            // around its middle.
            Graphic = new BaseSprite("Ship", Position, new Vector2(40, 50), Color.White, new Vector2(20, 25), 0.12f);
            Graphic.ScaleX = .5f;
            Graphic.ScaleY = .5f;
        }


        public void Active(float deltaTime)
        {
            Graphic.Position = this.Position;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Graphic.Draw(spriteBatch);            
        }
    }
}
