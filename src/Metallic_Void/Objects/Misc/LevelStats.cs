/*
 * Turns the counters in GameStats into an end-of-level summary, shown in a centered text box that
 * Draw renders each frame. The text is built once, in the constructor. Later changes to GameStats
 * do not show until a new instance is created.
 */
using System;
using System.Text;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MvUtils;
using Objects;
using Utils;
using Text = Utils.Text;

namespace Metallic_Void.Objects.Misc
{
    public class LevelStats : MetallicVoidObject
    {
        private readonly TextBox _stats;
        
        public LevelStats()
        {
            ObjType = "stats";

            // The box is 200 wide and 400 tall, with its left edge 200 px left of the camera
            // center and its top at center height. The background colour is fully transparent.
            _stats = new TextBox((int)DE.Camera.Center.X - 200, (int)DE.Camera.Center.Y, 200, 400, "Times18", Color.White, new Color(0, 0, 0, 0));

            // The guard avoids dividing by zero when there are no enemies. For example, 7 killed
            // out of 9 gives 77.777…, which rounds to 77.78.
            double killPercentage = GameStats.TotalEnemies > 0
                ? Math.Round((float)GameStats.EnemiesKilled / GameStats.TotalEnemies * 100f, 2)
                : 0d;

            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine($"Total Enemies: {GameStats.TotalEnemies}");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine($"Total Enemies Killed: {GameStats.EnemiesKilled}");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine($"Kill Percentage: {killPercentage}");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine($"Total Damage Taken: {GameStats.DamageTaken}");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine($"Total Deaths: {GameStats.Deaths}");

            _stats.Text = stringBuilder.ToString();
            _stats.AlignText(Text.Alignment.CENTER);

            Visible = true;
            IsActive = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            _stats.Draw(spriteBatch);
        }
    }
}
