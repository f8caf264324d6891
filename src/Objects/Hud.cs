/*
 * Heads-up display showing the player name, score, life count, current wave and a health bar. The
 * Active method, registered as the "active" state, refreshes the text from GameStats each frame.
 * The health bar width lives in static fields, which other code changes through UpdateHealthBar
 * and SetHealthBar without needing a Hud reference. Draw shows the bars through source rectangles,
 * so the visible bar length equals the rectangle width. The bar starts at zero width and stays
 * empty until SetHealthBar adds to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Engine;
using Utils;

namespace Objects
{
    public class Hud : GameObject
    {
        

        //Labels
        private Text score;
        private Text lifeCount;
        private Text playerName;
        private Text currentWave;
        private Text waveTimer;

        //bars
        private BaseSprite healthBase;
        private BaseSprite healthBar;
        /// <summary>
        /// Static, so the static bar methods can change it. It is shared by every instance, and
        /// constructing a Hud resets it to zero width.
        /// </summary>
        private static Rectangle healthBarRect;
        private Rectangle healthBarBaseRect;

        /// <summary>
        /// Full bar width in pixels, taken from the bar sprite in the constructor. SetHealthBar
        /// caps the bar at this value.
        /// </summary>
        private static int MaxWidth;

        public Hud()
        {
            ObjType = "HUD";

            //Create labels and sprites with positions
            playerName = new Text("text", new Vector2(10, 10), "OCRAStd20", GameSettings.PlayerName, Color.Red);
            score = new Text("text", new Vector2(10, 40), "OCRAStd20", "00", new Color(186, 186, 186));
            currentWave = new Text("text", new Vector2(DE.Camera.Width * 0.50f, 20), "OCRAStd20", "Current Wave: " + GameStats.CurrentWave, Color.White, Text.Alignment.CENTER, 1f);

            //Health Bar
            healthBase = new BaseSprite("PlayerHealthBarBase", new Vector2(0), new Vector2(106, 18), Color.White, 0.015f);
            // The bar frame sits 10 px from the left edge and two frame heights above the camera
            // bottom.
            healthBase.Position = new Vector2(10, DE.Camera.Height - healthBase.Height * 2);
            healthBarBaseRect = new Rectangle(0, 0, healthBase.Width, healthBase.Height);

            //Health bar itself
            healthBar = new BaseSprite("PlayerHealthBar", new Vector2(healthBase.X + 3, healthBase.Y + 3), new Vector2(100, 12), Color.White, 0.01f);
            healthBarRect = new Rectangle(0, 0, 0, healthBar.Height);
            MaxWidth = healthBar.Width;

            //Life Count label
            lifeCount = new Text("text", new Vector2(healthBase.X + healthBase.Width + 2, healthBase.Y), "OCRAStd20", "X " + GameStats.Lives,
                Color.White);

            // Only the update callback is given; the other two state slots are null.
            AddState("active", new State(Active, null, null));
        }

        #region Interface overrides

        public override void Added()
        {
            IsActive = true;

            GoToState("active");
        }

        public void Active(float deltaTime)
        {
            UpdateScore();
            UpdateLives();

            UpdateWaveText();
        }

        #endregion

        #region Updates

        public void UpdateScore()
        {
            // The label keeps "00" until the score first becomes nonzero. A later return to zero
            // leaves the last nonzero value on screen.
            if (GameStats.Score == 0) return;

            score.text = GameStats.Score.ToString();
        }

        /// <summary>
        /// Shrinks the bar by the damage, with a floor of zero. For example, width 15 and damage 20
        /// gives 0.
        /// </summary>
        public static void UpdateHealthBar(int damage)
        {
            if (healthBarRect.Width - damage < 0)
            {
                healthBarRect.Width = 0;
                return;
            }

            healthBarRect.Width -= damage;
        }

        /// <summary>
        /// Grows the bar, capped at MaxWidth. For example, 90 plus 20 with a MaxWidth of 100 gives
        /// 100.
        /// </summary>
        public static void SetHealthBar(int increment)
        {
            healthBarRect.Width += increment;

            if (healthBarRect.Width > MaxWidth)
            {
                healthBarRect.Width = MaxWidth;
            }
        }

        public void UpdateLives()
        {
            lifeCount.text = "X " + GameStats.Lives;
        }

        public void UpdatePowCount()
        {

        }

        public void UpdateWaveText()
        {
            currentWave.text = "Current Wave: " + GameStats.CurrentWave;
        }

        #endregion

        public override void Draw(SpriteBatch spriteBatch)
        {
            playerName.Draw(spriteBatch);
            score.Draw(spriteBatch);
            lifeCount.Draw(spriteBatch);

            // The wave label is drawn only for waves 1 through 4.
            if (GameStats.CurrentWave > 0 && GameStats.CurrentWave < 5)
                currentWave.Draw(spriteBatch);


            // The source rectangle crops the texture from the left. A width of 50 on a 100 px bar
            // shows its left half.
            spriteBatch.Draw(healthBase.Image, healthBase.Position, healthBarBaseRect, healthBase.Tint, healthBase.Rotation, healthBase.Origin, healthBase.Scale, healthBase.SpriteEffect, healthBase.LayerDepth);
            spriteBatch.Draw(healthBar.Image, healthBar.Position, healthBarRect, healthBar.Tint, healthBar.Rotation, healthBar.Origin, healthBar.Scale, healthBar.SpriteEffect, healthBar.LayerDepth);
        }
    }
}
