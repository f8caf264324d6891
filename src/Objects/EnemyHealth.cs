/*
 * EnemyHealth draws a small bar made of a base sprite and a fill sprite, each drawn through its
 * own source rectangle. The fill rectangle's width is the amount shown. UpdateHealthBar sets it in
 * proportion to current health against the owner's health captured at construction, and
 * SetHealthBar grows it or sets it directly. Active copies the bar's Position and rot into both
 * sprites, so code that moves the bar sets those two fields.
 */
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Objects
{
    public class EnemyHealth : MetallicVoidObject
    {
        /// <summary>
        /// Applied to both sprites by Active.
        /// </summary>
        public float rot;
        private int barWidth;
        private int barHeight;
        protected Rectangle healthBarRect;
        protected Rectangle barBaseRect;
        protected BaseSprite barBase;
        protected BaseSprite healthBar;
        protected MetallicVoidObject Owner;
        protected int MaxHealth;

        public EnemyHealth() { }

        public EnemyHealth(Vector2 positionIn, MetallicVoidObject owner, int barWidthIn = 0, int barHeightIn = 0)
        {
            rot = 0;
            Position = positionIn;
            barWidth = barWidthIn;
            barHeight = barHeightIn;
            Owner = owner;
            // MaxHealth is fixed here; if the owner has 0 health at this point, the integer
            // division in UpdateHealthBar throws.
            MaxHealth = Owner.Health;

            Load();

            healthBarRect = new Rectangle();
            barBaseRect = new Rectangle();

            // Both rectangles start at the full sprite widths, so a new bar shows full health.
            barBaseRect.Width = barBase.Width;
            healthBarRect.Width = healthBar.Width;
            barWidth = healthBar.Width;
            // A positive height overrides both rectangles' heights and aligns the fill's Y with
            // the base's.
            if (barHeight > 0)
            {
                barBaseRect.Height = barHeight;
                healthBarRect.Height = barHeight;
                healthBar.Y = barBase.Y;
            }
            else
            {
                barBaseRect.Height = barBase.Height;
                healthBarRect.Height = healthBar.Height;
                barHeight = healthBar.Height;
            }
        }

        public override void Load()
        {
            barBase = new BaseSprite("EnemyHealthBase", Position, new Vector2(30, 5), Color.White,
                                     new Vector2(15, 25), 0.12f);
            healthBar = new BaseSprite("EnemyHealthBar", Position, new Vector2(30, 5),
                                       Color.White, new Vector2(15, 25), 0.11f);

            // Add states
            AddState(ACTIVE, new State(Active));
        }

        public void Active(float deltaTime)
        {
            healthBar.Position = Position;
            healthBar.Rotation = rot;
            barBase.Position = Position;
            barBase.Rotation = rot;
        }

        public void UpdateHealthBar(int currentHealth)
        {
            // Multiplies before dividing in integer arithmetic; e.g. width 30 and health 250 of
            // 500 give 30*250/500 = 15, whereas dividing first would give 0.
            healthBarRect.Width = healthBar.Width*currentHealth/MaxHealth;
        }

        public void SetHealthBar(int increment, bool overrideWidth = false)
        {
            // Adds the increment and caps the result at the sprite width; there is no lower bound,
            // and the override path sets the width uncapped.
            if (!overrideWidth)
            {
                healthBarRect.Width += increment;
                if (healthBarRect.Width > healthBar.Width)
                    healthBarRect.Width = healthBar.Width;
            }
            else
            {
                healthBarRect.Width = increment;
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // Source rectangles start at 0,0, so a narrower rectangle draws only the left part of
            // the texture; this is how the fill shrinks from the right.
            spriteBatch.Draw(barBase.Image, barBase.Position, barBaseRect, barBase.Tint, barBase.Rotation,
                             barBase.Origin, barBase.Scale, barBase.SpriteEffect, barBase.LayerDepth);
            spriteBatch.Draw(healthBar.Image, healthBar.Position, healthBarRect, healthBar.Tint, healthBar.Rotation,
                             healthBar.Origin, healthBar.Scale, healthBar.SpriteEffect, healthBar.LayerDepth);
        }
    }
}
