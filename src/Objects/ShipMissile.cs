/*
 * Drives a missile that climbs the screen, speeding up on each update until it reaches a cap.
 * While ACTIVE it moves, checks for collisions, and destroys itself once it has passed well above
 * the top edge. A pixel hit on an "enemy" or "boss" object that TakeHit accepts hides the missile,
 * starts the explosion sheet at the collision point, and switches to EXPLODING. In that state only
 * the explosion updates, and its completion callback destroys the missile. Load must run before
 * Added, because Added enters ACTIVE, a state that Load registers.
 */
using System.Linq;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Objects
{
    public class ShipMissile : MetallicVoidObject
    {
        /// <summary>
        /// Cap for Velocity.Y. Adding Speed (50) on each Active call reaches 700 after 14 calls.
        /// </summary>
        private readonly float _maxSpeed;
        private readonly Engine.Animations _explosion;

        public ShipMissile(string type, Vector2 positionIn)
        {
            ObjType = type;
            Position = positionIn;

            Speed = 50f;
            Damage = 10;
            _maxSpeed = 700.0f;
            Velocity = Vector2.Zero;
            _explosion = new Engine.Animations(this);
            Load();
        }

        public override void Load()
        {
            Graphic = new BaseSprite("ShipMissile", Position, new Vector2(20, 30), Color.White, new Vector2(10,15), 0.13f);

            //To keep our code where we already had it,
            //I grabbed the Matrix & trans vector here.
            SetMatTransVector();
            SetBoundingBoxRect();

            // A 7-by-2 grid of 60-pixel frames with a centred origin, registered now and started
            // only by SetCurrent on a hit.
            _explosion.Add("explode", new SpriteSheet("MissileExplosion", Position, new Vector2(60f), new Point(7, 2), Color.White, new Vector2(30), 0.1f), 10, false, false);

            AddState(ACTIVE, new State(Active, null, null));
            AddState(EXPLODING, new State(Exploding, null, null));
        }

        public void Active(float deltaTime)
        {
            // Speed is added once per call and is not scaled by deltaTime, so the climb to the cap
            // is counted in updates.
            Velocity.Y += Speed;

            if (Velocity.Y >= _maxSpeed)
            {
                Velocity.Y = _maxSpeed;
            }

            // Subtracting moves the missile up the screen.
            Y -= (Velocity.Y * deltaTime);

            CheckCollisions();

            // Waits until the missile is twice its own height above zero; with a 30-high graphic,
            // that is when Y drops below -60.
            if (Y < 0 - (Graphic.Height * 2))
            {
                Destroy();
            }

        }

        public void Exploding(float deltaTime)
        {
            // While exploding, the missile keeps moving up at its last speed without accelerating
            // further.
            Y -= (Velocity.Y * deltaTime);
            _explosion.Update(deltaTime);
        }

        public override void Added()
        {
            IsActive = true;
            Visible = true;
            GoToState(ACTIVE);
        }

        private void CheckCollisions()
        {
            // Asks the world for objects tagged "enemy" or "boss" whose rectangles overlap
            // BoundingBox, then casts them so TakeHit can be called on them.
            var objs = World.CollideRectList(new string[]{"enemy", "boss"}, BoundingBox).Cast<MetallicVoidObject>().ToList();

            if(!objs.Any()){return;}

            // Nulls are skipped. The loop keeps going after a hit, so every pixel-overlapping
            // object in the list receives TakeHit in that frame.
            foreach (var o in objs.Where(o => !(o == null)).ToList())
            {
                if(DE.World.CollidePixel(this, o))
                {
                    // The missile explodes only when TakeHit returns true; a false result leaves
                    // it ACTIVE and still flying.
                    if(o.TakeHit(Damage, true))
                    {
                        // Places the explosion at Collision.CollisionPoint and registers
                        // OnExplosionComplete, which destroys the missile when the sheet finishes.
                        _explosion.SetCurrent("explode", OnExplosionComplete, true, 0, Collision.CollisionPoint);
                        Visible = false;
                        GoToState(EXPLODING);
                    }
                }
            }

        }

        private void OnExplosionComplete()
        {
            Destroy();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible) { Graphic.Draw(spriteBatch); }

            // The explosion is drawn only in EXPLODING, alongside the graphic that was hidden on
            // impact.
            if (GetCurrentStateName() == EXPLODING) { _explosion.Draw(spriteBatch); }
        }
    }
}
