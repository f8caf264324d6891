/*
 * Spiked enemy that moves diagonally around the camera rectangle, spins, and damages the player on
 * contact. The constructor calls Load, which builds the sprite and picks a random diagonal. Added
 * then makes it visible, active and invulnerable and switches it to the active state. Each frame
 * in that state it moves, bounces off the edges and checks for the player.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Objects;

namespace Metallic_Void.Objects.Enemies
{
    public class SmallSpike : Enemy
    {

        public SmallSpike(string type, Vector2 positionIn)
        {
            Position = positionIn;
            ObjType = type;
            Damage = 10;

            Load();
        }

        public override void Load()
        {
            Graphic = new BaseSprite("Spike_SmallSpike", Position, new Vector2(100), Color.White, new Vector2(50));
            SetMatTransVector();
            SetBoundingBoxRect();

            // Each axis separately gets -350 or 350, because Random.Next(0, 2) returns 0 or 1. The
            // spike therefore starts on one of four diagonals, with the same speed on both axes.
            int[] dir = { -350, 350 };

            Velocity.X = dir[DE.Random.Next(0, 2)];
            Velocity.Y = dir[DE.Random.Next(0, 2)];
        }

        public override void Added()
        {
            Visible = true;
            IsActive = true;
            IsInvulnerable = true;

            GoToState(ACTIVE);
        }

        public override void Active(float deltaTime)
        {
            Graphic.Rotation += 4 * deltaTime;

            X += Velocity.X * deltaTime;
            Y += Velocity.Y * deltaTime;

            // The bottom and right limits subtract the sprite origin, while the top and left
            // limits use Graphic.Center. A bounce only flips the velocity sign; the position is
            // not clamped.
            if(Y > DE.Camera.Height - Graphic.Origin.Y)
                Velocity.Y *= -1;

            if (X < Graphic.Center.X)
                Velocity.X *= -1;

            if(Y < Graphic.Center.Y)
                Velocity.Y *= -1;

            if(X > DE.Camera.Width - Graphic.Origin.X)
                Velocity.X *= -1;

            // The cheap rectangle test finds a candidate first, and the pixel test runs only on
            // overlap. Only a player in the active state takes damage.
            MetallicVoidObject player = World.CollideRect("player", BoundingBox) as MetallicVoidObject;

            if (player != null && player.GetCurrentStateName().Equals(ACTIVE))
            {
                if(World.CollidePixel(player, this))
                    player.TakeHit(Damage);
            }
        }
        
        /// <summary>
        /// Ignores the damage and always reports false, so hits never harm the spike.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Graphic.Draw(spriteBatch);
        }
    }
}
