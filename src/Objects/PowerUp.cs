/*
 * Power-up that falls straight down at 150 px per second. It is removed when it drops below the
 * screen or is hit. Load starts it in the intro state. That state moves it the same way as the
 * active state and switches to active once its position is inside the camera bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Engine;
using MvUtils;

namespace Objects
{
    public class PowerUp : Enemy
    {
        public PowerUp(string type, Vector2 positionIn)
        {
            ObjType = type;
            Position = positionIn;
            Speed = 150;
            Damage = 5;
            Load();
        }

        public override void Load()
        {
            Graphic = new BaseSprite("PowerUpRed", Position, new Vector2(35));
            Graphic.CenterOrigin();
            SetMatTransVector();
            SetBoundingBoxRect();
            IsActive = true;

            GoToState(INTRO);
        }

        public override void Intro(float deltaTime)
        {
            //check if on screen!
            if (Collision.Contains(DE.Camera.Bounds, Position))
                GoToState(ACTIVE);

            // handle movement
            Active(deltaTime);           
        }

        public override void Active(float deltaTime)
        {
            // movement code goes here!
            Y += Speed * deltaTime;

            // Removal waits until it is one sprite height below the camera bottom, so it is fully
            // out of view first.
            if (Position.Y > DE.Camera.Height + Graphic.Height)
            {
                IsActive = false;
                Destroy();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Graphic.Draw(spriteBatch);            
        }

        /// <summary>
        /// Any hit, whatever the damage, deactivates and destroys it before the base hit logic
        /// runs.
        /// </summary>
        public override bool TakeHit(int damage, bool playerKill = false)
        {
            // destroy
            IsActive = false;
            Destroy();

            return base.TakeHit(damage, playerKill);
        }
    }
}
