/*
 * Runs an enemy that drops straight down the screen while spinning, carries a small health bar
 * above it, and explodes when its health runs out. The constructor sets its stats, then Load
 * builds the sprite and explosion animation. Once active it enters INTRO, which moves it the same
 * way as ACTIVE until it passes y = 100. A killing hit hides it and switches to EXPLODING, and
 * only a player kill adds score; falling 200 px below the camera destroys it without score.
 */
#region

using System;
using Engine;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Utils;

#endregion

namespace Objects
{
    public class Asteroid : Enemy
    {
        public Asteroid()
        {
        }

        public Asteroid(string type, Vector2 positionIn)
        {
            ObjType = type;
            Position = positionIn;
            StartPosition = Position;
            Speed = 150;
            Health = 100;
            // The bar's maximum of 100 matches the starting Health, and it sits 45 px above the
            // center, the same offset Active reapplies every frame.
            HealthBar = new EnemyHealth(new Vector2(X, Y - 45), this, 100);
            PointValue = 50;
            // Only the y of this target is read: Intro hands over to ACTIVE once Y reaches 100.
            DestPosition = new Vector2(X, 100);
            Load();
        }

        public override void Activate()
        {
			Visible = true;
            GoToState(INTRO);
            HealthBar.GoToState(ACTIVE);
        }

        public override void ActiveStatusChanged()
        {
            if (IsActive)
            {
                Activate();
            }
        }

        public override void Load()
        {
            Graphic = new BaseSprite("Asteroid", Position, new Vector2(100, 90));
            Graphic.CenterOrigin();
            Explosion = new Animations(this);
            Explosion.Add("explode", new SpriteSheet("AsteroidExplosion", Position, new Vector2(260),
                new Point(7, 2), Color.White, new Vector2(130)), 30, false);
            SetMatTransVector();
            SetBoundingBoxRect();
        }

        public override bool TakeHit(int damage, bool playerKill = false)
        {
            // Health is not clamped, so it can go below zero, and any hit that leaves it at or
            // under zero takes the kill branch.
            Health -= damage;
            HealthBar.UpdateHealthBar(Health);
            if (Health <= 0)
            {
                Visible = false;
                // The explosion starts at the sprite's current rotation and position so it
                // replaces the hidden rock in place, and OnExplosionComplete runs when it ends.
                Explosion.SetCurrent("explode", OnExplosionComplete,true,Graphic.Rotation,Position);
                GoToState(EXPLODING);
                ExplosionSound.Play(MetallicVoid.SoundEffectGroup);
                if (playerKill)
                {
                    World.Add(new FloatingText("text", new Vector2(Position.X - 10, Position.Y), "OCRAStd20",
                        Convert.ToString(PointValue), Color.White));
                    GameStats.Score += PointValue;
                }
            }

            return base.TakeHit(damage, playerKill);
        }

        public override void Intro(float deltaTime)
        {
            Active(deltaTime);
            if (Y >= DestPosition.Y)
            {
                GoToState(ACTIVE);
            }
        }

        public override void Active(float deltaTime)
        {
            // Example: at Speed 150 and a 1/60 s frame, the rock moves 2.5 px down and turns 5/60
            // rad.
            Y += Speed*deltaTime;
            Graphic.Rotation += 5*deltaTime;
            HealthBar.X = Position.X;
            HealthBar.Y = Position.Y - 45;
            HealthBar.Update(deltaTime);
            // The 200 px margin lets the 90 px sprite leave the view completely before it is
            // removed.
            if (Y >= DE.Camera.Height + 200)
            {
                IsActive = false;
                GoToState(DEAD);
                Destroy();
            }
        }

        public override void Exploding(float deltaTime)
        {
            Explosion.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Graphic.Draw(spriteBatch);
                HealthBar.Draw(spriteBatch);
            }
            // The explosion is chosen by state rather than by Visible, because TakeHit hides the
            // sprite before it explodes.
            if (GetCurrentStateName() == EXPLODING)
            {
                Explosion.Draw(spriteBatch);
            }
        }
    }
}
