/*
 * Game class that requests a 1024x768 windowed back buffer. In Initialize it seeds the player's
 * stats and settings, builds the camera from the viewport and creates FMOD channel groups for
 * music and sound effects with their volumes. It then opens the TitleMenu world. UnloadContent
 * releases both channel groups before the base unloads.
 */
namespace Metallic_Void
{
    using System.Collections.Generic;
    using Engine;
    using Engine.Audio;
    using global::MvUtils;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using global::Worlds;

    public class MetallicVoid : DEGame
    {
        public const string SongDirectory = @"Content/Songs/";
        public const string SoundEffectDirectory = @"Content/SoundEffects/";
        /// <summary>
        /// Static so Level can play songs into these groups. They are created in Initialize after
        /// base.Initialize and stay null until then.
        /// </summary>
        public static FMOD.ChannelGroup MusicChannelGroup; 
        public static FMOD.ChannelGroup SoundEffectGroup; 

        public MetallicVoid()
        {
            var graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = 1024,
                PreferredBackBufferHeight = 768,
                IsFullScreen = IsFullScreen = false
            };
            graphics.ApplyChanges();
            
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Game Control Stuff.
            GameSettings.PlayerName = "Player1";
            GameStats.PlayerHealth = 100;
            GameStats.Lives = 3;
            GameStats.LaserLevel = 3;
            GameStats.HasMissile = true;
            GameStats.PlayerSpeed = 300f;
            GameStats.LevelsCompleted = new List<int>();

            // Physical size of screen.
            DE.BaseScreenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            DE.BaseScreenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;

            // Default size.
            DE.Camera = new Camera(GraphicsDevice.Viewport.Bounds);

            // Adjust camera scale if needed.
            if (IsFullScreen)
            {
                // Scales the camera from its default size to the display; for example, a default
                // width of 1024 on a 2048-wide display gives ScaleX 0.5.
                DE.Camera.ScaleX = (float)DE.Camera.DefaultWidth / DE.BaseScreenWidth;
                DE.Camera.ScaleY = (float)DE.Camera.DefaultHeight / DE.BaseScreenHeight;
            }

            base.Initialize();

            // Create Channel Group for FMOD.
            MusicChannelGroup = DE.SoundSystem.CreateChannelGroup("Music");
            SoundEffectGroup = DE.SoundSystem.CreateChannelGroup("SFX");

            // Adjust FMOD volumes.
            GameSettings.SoundEffectVolume = .2f;
            GameSettings.MusicVolume = .4f;
            // The music group plays at 0.4 and the effects group at 0.2 of full volume.
            MusicChannelGroup.setVolume(GameSettings.MusicVolume);
            SoundEffectGroup.setVolume(GameSettings.SoundEffectVolume);

            // Set Initial World.
            DE.World = new TitleMenu();
        }

        protected override void UnloadContent()
        {
	        MusicChannelGroup.release();
	        SoundEffectGroup.release();
            base.UnloadContent();
        }
    }
}
