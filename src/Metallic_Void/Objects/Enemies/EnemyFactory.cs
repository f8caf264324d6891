/*
 * Builds enemies and bosses from an EnemyType value. Each constructor receives the object-type
 * string looked up in EnemyTypeDictionary, either "enemy" or "boss". CreateNewEnemy covers the
 * regular types and passes an optional target player. CreateNewBoss covers BigGuns and Spike and
 * passes a kill callback instead. Asking either method for a type it has no case for, including a
 * boss type given to CreateNewEnemy, reaches the default branch and throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Objects;
using Engine;

namespace Metallic_Void.Objects.Enemies
{
    public abstract class EnemyFactory
    {
        /// <summary>
        /// Each type used in the switches below needs an entry here, or the dictionary indexer
        /// throws KeyNotFoundException before any constructor runs.
        /// </summary>
        public static Dictionary<EnemyType, string> EnemyTypeDictionary = new Dictionary<EnemyType, string>
        {
            {EnemyType.Asteroid, "enemy"},
            {EnemyType.Bat, "enemy"},
            {EnemyType.BigGuns, "boss"},
            {EnemyType.Bot, "enemy"},
            {EnemyType.Bug, "enemy"},
            {EnemyType.Claw, "enemy"},
            {EnemyType.Spike, "boss"},
            {EnemyType.SmallSpike, "enemy"}
            
        };
        /// <summary>
        /// Keyed by lowercase strings, not EnemyType values. The X is read from DE.Camera.Center
        /// when the static fields are initialized, so a later camera change does not move these
        /// positions.
        /// </summary>
        public static Dictionary<string, Vector2> BossPositionDictionary = new Dictionary<string, Vector2>
        {
            {"spike", new Vector2(DE.Camera.Center.X, - 300)},
            {"bigguns", new Vector2(DE.Camera.Center.X, 200)}
        };

        /// <summary>
        /// targetPlayer defaults to null, but Bug and Claw read the target's X and Y while being
        /// constructed, so those two need a real player.
        /// </summary>
        public static Enemy CreateNewEnemy(EnemyType enemyType, Vector2 position, Player targetPlayer = null)
        {
            switch (enemyType)
            {
            case EnemyType.Asteroid:
                return new Asteroid(EnemyTypeDictionary[enemyType], position);
            case EnemyType.Bat:
                return new Bat(EnemyTypeDictionary[enemyType], position, targetPlayer);
            case EnemyType.Bot:
                return new Bot(EnemyTypeDictionary[enemyType], position, targetPlayer);
            case EnemyType.Bug:
                return new Bug(EnemyTypeDictionary[enemyType], position, targetPlayer);
            case EnemyType.Claw:
                return new Claw(EnemyTypeDictionary[enemyType], position, targetPlayer);
            case EnemyType.SmallSpike:
                return new SmallSpike(EnemyTypeDictionary[enemyType], position);
                default:
                    throw new Exception("That enemy type doesn't exist. Did you forget to add it to the enum?");
            }
        }

        /// <summary>
        /// The callback is handed to the boss unchanged.
        /// </summary>
        public static Enemy CreateNewBoss(EnemyType bossType, Vector2 position, Action onBossKilledCallback)
        {
            switch (bossType)
            {
                case EnemyType.BigGuns:
                    return new BigGuns(EnemyTypeDictionary[bossType], position, onBossKilledCallback);
                case EnemyType.Spike:
                    return new Spike(EnemyTypeDictionary[bossType], position, onBossKilledCallback);
                default:
                    throw new Exception("That boss type doesn't exist. Did you forget to add it to the enum?");
            }
        }
    }
}
