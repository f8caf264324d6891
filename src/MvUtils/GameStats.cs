/*
 * These are static fields, so each value lasts until some code sets it again. They start at zero,
 * false or null, and LevelsCompleted stays null until a list is assigned.
 */
using System.Collections.Generic;

namespace MvUtils
{
    /// <summary>
    /// The player's progress, shared by every world.
    /// </summary>
    public static class GameStats
    {
        public delegate void ShieldActiveDelegate();

        public static int PlayerHealth;
        public static int Lives;
        public static int LaserLevel;
        public static int Score;
        public static int TotalEnemies;
        public static int EnemiesKilled;
        public static int DamageTaken;
        public static int Deaths;
        public static float PlayerSpeed;
        public static bool HasMissile;
        public static bool HasShield;
        public static bool HasLeftMini;
        public static bool HasRightMini;
        public static List<int> LevelsCompleted;
        /// <summary>
        /// These are unsigned, so they never hold a negative level or wave.
        /// </summary>
        public static uint CurrentLevel;
        public static uint CurrentWave;
    }
}
