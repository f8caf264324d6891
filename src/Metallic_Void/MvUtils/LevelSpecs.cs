/*
 * Input for LevelManager.CreateLevel: the regular enemy types, the boss type, and one level's
 * background and music file names.
 */
namespace Metallic_Void.MvUtils
{
    using Metallic_Void.Objects.Enemies;

    public class LevelSpecs
    {
        public EnemyType[] EnemyTypes { get; set; }

        public EnemyType BossType { get; set; }

        public string BackGroundImage { get; set; }

        public string LevelMusicFileName { get; set; }

        public string BossMusicFileName { get; set; }
    }
}
