/*
 * Builds a Level from a LevelSpecs. It collects every image the level needs (images for each enemy
 * type, the background, common images, boss images) and records the music, the boss name and the
 * current level and wave in an XmlLevelHelper. It saves that helper to Content/Save/Save.xml and
 * wires it into the new Level. The helper is also kept in a static field shared with CleanUp,
 * which Level.Dispose calls to clear and null its lists.
 */
namespace Levels
{
    using Metallic_Void;
    using Metallic_Void.MvUtils;
    using Metallic_Void.Objects.Enemies;
    using Helpers;
    using Utils;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    public abstract class LevelManager
    {
        #region Fields

        /// <summary>
        /// Holds the helper from the latest CreateLevel; CleanUp dereferences it without a check,
        /// so CreateLevel must have run first.
        /// </summary>
        private static XmlLevelHelper _xmlLevel;

        #endregion

        #region Factory Methods

        public static Level CreateLevel(LevelSpecs levelSpecs)
        {
            var level = new Level();
            _xmlLevel = new XmlLevelHelper()
            {
                BackgroundImage = levelSpecs.BackGroundImage,
                LevelMusic = levelSpecs.LevelMusicFileName,
                BossMusic = levelSpecs.BossMusicFileName,
                BossName = levelSpecs.BossType.ToString("G"),
                Images = new List<string>(),
                EnemyHelperList = new List<EnemyHelper>(),
            };

            // add all enemy images
            foreach (EnemyType type in levelSpecs.EnemyTypes)
            {
                // The images are appended as they are, so a name shared by several enemy types
                // appears more than once.
                _xmlLevel.Images.AddRange(ImageHelper.EnemyImageDictionary[type]);
            }

            _xmlLevel.Images.Add(levelSpecs.BackGroundImage);
            _xmlLevel.Images.AddRange(ImageHelper.CommonImages);
            _xmlLevel.Images.AddRange(ImageHelper.EnemyImageDictionary[levelSpecs.BossType]);
            _xmlLevel.CurrentLevel = MvUtils.GameStats.CurrentLevel;
            _xmlLevel.CurrentWave = MvUtils.GameStats.CurrentWave;

            level.XmlLevelHelper = _xmlLevel;
            level.EnemyTypes = levelSpecs.EnemyTypes;
            // Saved before BossType is set on the level; the helper already carries the boss name.
            SaveLevel(_xmlLevel);

            level.BossType = levelSpecs.BossType;

            return level;
        }

        public static Level LoadLevel(Vector2 worldCenterIn, string loadFileName)
        {
            XmlManager.CheckFileExists("Content/Save/" + loadFileName);
            var level = new Level();

            return level;
        }

        public static void SaveLevel(XmlLevelHelper xmlLevel)
        {
            XmlManager.Save("Content/Save/Save.xml", xmlLevel);
        }

        public static void CleanUp()
        {
            _xmlLevel.Images.Clear();
            _xmlLevel.Images = null;
            _xmlLevel.EnemyHelperList.Clear();
            _xmlLevel.EnemyHelperList = null;
            _xmlLevel = null;
        }

        #endregion
    }
}
