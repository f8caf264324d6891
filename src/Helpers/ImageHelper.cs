/*
 * Lists the image asset names that each screen needs. ImagePath ends in a slash because
 * Library.LoadImages joins folder and name with nothing between them.
 */
using System.Collections.Generic;
using Metallic_Void.Objects.Enemies;

namespace Helpers
{
    /// <summary>
    /// The images each world loads before its sprites are made.
    /// </summary>
    public static class ImageHelper
    {
        public const string ImagePath = "Images/";

        public static readonly string[] LevelSelectImages = { "StarField", "blackScreen", "Spike", "BigGuns" };

        public static readonly string[] CommonImages =
        {
            "blackScreen", "WhiteScreen", "Wave1Text", "Wave2Text", "Wave3Text", "Wave4Text", "EnemyHealthBase", "EnemyHealthBar"
        };

        /// <summary>
        /// Names repeat across entries: LaserCharge appears for Bug, Bot and BigGuns, EnemyLaser
        /// for Bot and Spike, and the boss health images for both bosses. Spike's list also holds
        /// Spike_SmallSpike, which is SmallSpike's only image. Library.LoadImages skips names it
        /// already holds, so loading several enemies' lists never loads one image twice.
        /// </summary>
        public static readonly Dictionary<EnemyType, string[]> EnemyImageDictionary = new Dictionary<EnemyType, string[]>
        {
            {EnemyType.Bat, new[] {"Bat", "BatExplosion"}},
            {EnemyType.Claw, new[] {"Claw", "ClawExplosion"}},
            {EnemyType.Asteroid, new[] {"Asteroid", "AsteroidExplosion"}},
            {EnemyType.Bug, new[] {"Bug", "BugExplosion", "LaserCharge"}},
            {EnemyType.Bot, new[] {"Bot", "BotExplosion", "LaserCharge", "EnemyLaser"}},
            {EnemyType.SmallSpike, new[] {"Spike_SmallSpike"}},
            {
                EnemyType.Spike, new[]
                {
                    "SpikeBase", "SpikeSpikes", "SpikeSpikeExpand", "SpikeExplosion", "SpikeTurret", "SpikeTurretExplosion",
                    "EnemyLaser", "Spike_SmallSpike", "BossHealthBase", "BossHealthBar"
                }
            },
            {
                EnemyType.BigGuns, new[]
                {
                    "BigGunsBase", "BigGunsBigGuns", "BigGunsExplosion", "BigGunsGunDoorAnimation", "BigLaserCharge2", "BigGunsGun",
                    "BigGunsSmallGunExplosion", "LaserCharge", "BigGunsLaser", "BigGunsBigLaser", "BossHealthBase", "BossHealthBar"
                }
            }
        };
    }
}
