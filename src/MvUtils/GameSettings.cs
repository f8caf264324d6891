/*
 * Static settings: the player's name and the sound-effect and music volumes.
 */
namespace MvUtils
{
    public static class GameSettings
    {
        public static string PlayerName;
        public static float SoundEffectVolume;
        public static float MusicVolume;
    }
}
