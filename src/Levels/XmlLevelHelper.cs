/*
 * Data that LevelManager.SaveLevel writes as XML: the level's images, music file names, boss name,
 * current level and wave, and the spawned enemies. The attributes name the list elements
 * Enemies/Enemy and Images/Image.
 */
namespace Levels
{
    using Metallic_Void.Objects.Enemies;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    
    public class XmlLevelHelper
    {
        [XmlArray("Enemies")]
        [XmlArrayItem("Enemy")]
        public List<EnemyHelper> EnemyHelperList { get; set; }

        public int NumEnemies { get; set; }

        public uint CurrentLevel { get; set; }

        public uint CurrentWave { get; set; }

        public string BackgroundImage { get; set; }
        
        public string LevelMusic { get; set; }

        public string BossMusic { get; set; }

        public string BossName { get; set; }

        [XmlArray("Images")]
        [XmlArrayItem("Image")]
        public List<string> Images { get; set;  }
    }

    public class EnemyHelper
    {
        /// <summary>
        /// Holds the name from EnemyFactory.EnemyTypeDictionary, as recorded by
        /// Level.CreateEnemies.
        /// </summary>
        public string Type { get; set; }

        public Microsoft.Xna.Framework.Vector2 Position { get; set; }
    }
}
