/*
 * A larger, centred health bar for bosses. It repeats the EnemyHealth setup in its own constructor
 * instead of chaining to it. With no width given, it starts the fill at zero width so the owner
 * can grow it with SetHealthBar.
 */
using Engine;
using Microsoft.Xna.Framework;

namespace Objects
{
    public class BossHealth : EnemyHealth
    {
        public BossHealth() {}

        public BossHealth(Vector2 positionIn, MetallicVoidObject owner, int barWidthIn = 0, int barHeightIn = 0)
        {
            rot = 0;
            Position = positionIn;
            Owner = owner;
            // Captured now, so the owner must have its health set before creating the bar;
            // UpdateHealthBar divides by this value.
            MaxHealth = Owner.Health;

            Load();

            healthBarRect = new Rectangle();
            barBaseRect = new Rectangle();

            // With an explicit size the base is 10 pixels larger than the fill in each dimension;
            // e.g. width 300 gives a 310-wide base.
            if (barWidthIn > 0)
            {
                barBaseRect.Width = barWidthIn + 10;
                healthBarRect.Width = barWidthIn;
            }
            else
            {
                barBaseRect.Width = barBase.Image.Width;
                // Zero fill width means the bar starts empty.
                healthBarRect.Width = 0;
            }

            if (barHeightIn > 0)
            {
                barBaseRect.Height = barHeightIn + 10;
                healthBarRect.Height = barHeightIn;
            }
            else
            {
                barBaseRect.Height = barBase.Image.Height;
                healthBarRect.Height = healthBar.Image.Height;
            }
        }

        /// <summary>
        /// Replaces EnemyHealth.Load with centred boss sprites and, unlike it, registers no ACTIVE
        /// state.
        /// </summary>
        public override void Load()
        {
            barBase = new BaseSprite("BossHealthBase", Position, new Vector2(400f, 30f), Color.White, 0.12f);
            barBase.CenterOrigin();
            healthBar = new BaseSprite("BossHealthBar", Position, new Vector2(390f, 20f), Color.White, 0.115f);
            healthBar.CenterOrigin();
        }
    }
}
