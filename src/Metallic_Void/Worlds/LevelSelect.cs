/*
 * Shows a level-select screen: two ship icons over a star field, with a full-screen overlay on
 * top. The constructor loads this screen's images and places the sprites. Begin fades the overlay
 * out and makes sure the title song is playing. Update enlarges whichever icon the mouse is over.
 * A click records the level number, blocks further input, and calls StartFadeOut, which fades the
 * overlay and the music out together. When the overlay fade completes, OnFadeOut builds that
 * level's specs and replaces the current world with the new level.
 */
using System;
using Engine;
using Engine.Audio;
using Helpers;
using Metallic_Void;
using Levels;
using Metallic_Void.MvUtils;
using Metallic_Void.Objects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Metallic_Void.Worlds
{
    /// <summary>
    /// The LevelSelect World
    /// </summary>
    public class LevelSelect : World
    {
        /// <summary>
        /// Public so TitleMenu can hand over its song that is already playing; Begin creates and
        /// plays a new song only while this is still null.
        /// </summary>
        public DESong Music;
        private BaseSprite _background;
        private BaseSprite _blackScreen;
        private BaseSprite _spike, _bigGuns;
        /// <summary>
        /// Set to OnFadeOut by Begin. StartFadeOut's completion lambda calls through it, so Begin
        /// must run before any click starts a fade.
        /// </summary>
        private Action<uint> _onFadeOut = null;
        /// <summary>
        /// The level picked by the last click, 1 or 2. The fade callback reads it only when the
        /// fade finishes.
        /// </summary>
        private uint _levelToLoad;

        /// <summary>
        /// Initializes a new instance of the <see cref="LevelSelect"/> class.
        /// </summary>
        public LevelSelect()
        {
            // Empties the library lists before this screen's images load; End empties them again
            // on leaving.
            Library.ClearLists();

            Library.LoadImages(ImageHelper.ImagePath, ImageHelper.LevelSelectImages);

            if (!DE.IsMouseVisible) { DE.IsMouseVisible = true; }

            // Create Sprites
            _background = new BaseSprite("StarField", Vector2.Zero, new Vector2(1024), Color.White, 1f);
            // Stretches the 1024-wide star field to the camera's width; a 1280-wide camera gives
            // ScaleX 1.25. The height is not scaled.
            _background.ScaleX = (float)DE.Camera.Width / _background.Width;

            // The overlay starts opaque and is stretched below to the camera's full size; with a
            // 1280x720 camera that is about 1.83 by 1.31.
            _blackScreen = new BaseSprite("blackScreen", Vector2.Zero, new Vector2(700, 550), new Color(Color.White, 255f), 0f);
            _blackScreen.ScaleX = (float)DE.Camera.Width/_blackScreen.Width;
            _blackScreen.ScaleY = (float)DE.Camera.Height/_blackScreen.Height;

            _spike = new BaseSprite("Spike", new Vector2(100, DE.Camera.Height - 100), new Vector2(100, 100), Color.White, 0.1f);
            _spike.CenterOrigin();
            // Bounds are refreshed after the origin is centred because Update hit-tests the mouse
            // against them.
            _spike.UpdateBounds();

            _bigGuns = new BaseSprite("BigGuns", new Vector2(100, 100), new Vector2(115, 75), Color.White, 0.1f);
            _bigGuns.CenterOrigin();
            _bigGuns.UpdateBounds();

        }

        /// <summary>
        /// Begins this instance.
        /// </summary>
        public override void Begin()
        {
            // Fades the overlay's Tint to fully transparent to reveal the screen, with no
            // completion callback.
            _blackScreen.FadeColorForObject("Tint", new Color(0, 0, 0, 0), 1f, 0f, null);

            _onFadeOut = OnFadeOut;

            // Start playing menu/instructions/credits title music here.
            if (Music == null)
            {
                // Builds the path by prefixing SongDirectory. This runs only when no song was
                // handed over.
                Music = new DESong(string.Format("{0}01 Metallic Void.mp3", MetallicVoid.SongDirectory), true, true);
                Music.Play(MetallicVoid.MusicChannelGroup, false);
            }
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public override void Update()
        {
            // The first click clears IsActive, so neither a second selection nor a second fade can
            // start while the first fade runs.
            if (IsActive)
            {
                // If the _spike sprite bounds contains the mouse position.
                if (_spike.Bounds.Contains(DEInput.MousePosition))
                {
                    // Spins by twice the frame's DeltaTime while hovered. Leaving the icon resets
                    // only the scale, so the rotation it reached is kept.
                    _spike.Rotation += DE.DeltaTime * 2;
                    _spike.ScaleX = 1.2f;
                    _spike.ScaleY = 1.2f;

                    if (DEInput.IsLeftMouseDown())
                    {
                        // Stops input handling before the fade starts; this screen never sets
                        // IsActive back to true.
                        IsActive = false;

                        _levelToLoad = 1;

                        StartFadeOut();
                    }
                }
                else
                {
                    _spike.ScaleX = 1;
                    _spike.ScaleY = 1;
                }

                // If the _bigGuns sprite bounds contains the mouse position.
                if (_bigGuns.Bounds.Contains(DEInput.MousePosition))
                {
                    _bigGuns.ScaleX = 1.2f;
                    _bigGuns.ScaleY = 1.2f;

                    if (DEInput.IsLeftMouseDown())
                    {
                        // Same pattern as the first icon, but this click returns at once, since
                        // nothing below needs to run.
                        IsActive = false;

                        _levelToLoad = 2;

                        StartFadeOut();
                        return;
                    }
                }
                else
                {
                    _bigGuns.ScaleX = 1;
                    _bigGuns.ScaleY = 1;
                }
            }
        }

        /// <summary>
        /// Ends this instance.
        /// </summary>
        public override void End()
        {
            // Drops the sprites and the callback, so Draw and Update must not be called on this
            // world after End.
            _background = null;
            _spike = null;
            _bigGuns = null;
            _blackScreen = null;
            _onFadeOut = null;

            // Stops the song outright, even though the fade-out tween may already have brought its
            // volume to zero.
            if (Music != null) { Music.Stop(); }

            Library.ClearLists();
        }

        /// <summary>
        /// Draws the specified sprite batch.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            _background.Draw(spriteBatch);
            _spike.Draw(spriteBatch);
            _bigGuns.Draw(spriteBatch);
            // The overlay is drawn last so its tint covers every other sprite during both fades.
            _blackScreen.Draw(spriteBatch);
        }

        private void StartFadeOut()
        {
            // Fades the overlay to opaque. The lambda reads _levelToLoad only when the fade
            // completes and then passes it to OnFadeOut.
            _blackScreen.FadeColorForObject("Tint", new Color(Color.White, 255 ), 1f, 0f, () => _onFadeOut(_levelToLoad));

            if (Music != null)
            {
                // Tweens the song's Volume to 0 with the same 1f and 0f arguments as the overlay
                // fade, so the sound fades out with the screen.
                DE.GameTweener.Tween(Music, new { Volume = 0 }, 1f, 0f);
            }
        }

        // Builds the specs for the chosen level, creates the level and switches the game-world to it.
        private void OnFadeOut(uint levelNumber)
        {
            LevelSpecs specs;
            // Cases 1 and 2 match the numbers Update stores for the two icons. Both reset
            // CurrentWave to 0 and set CurrentLevel. Any other number builds default specs and
            // leaves GameStats untouched.
            switch (levelNumber)
            {
                case 1:
                    global::MvUtils.GameStats.CurrentWave = 0;
                    specs = new LevelSpecs()
                    {
                        EnemyTypes = new[]
                        {
                            EnemyType.Bat,
                            EnemyType.Bot,
                            EnemyType.Claw
                        },
                        BossType = EnemyType.Spike,
                        BackGroundImage = "BlueNebula",
                        LevelMusicFileName = "02 Construct.mp3",
                        BossMusicFileName = "03 Initiation.mp3"
                    };
                    global::MvUtils.GameStats.CurrentLevel = 1;
                    break;
                case 2:
                    global::MvUtils.GameStats.CurrentWave = 0;
                    specs = new LevelSpecs()
                    {
                        EnemyTypes = new[]
                        {
                            EnemyType.Bat,
                            EnemyType.Bot,
                            EnemyType.Claw,
                            EnemyType.Asteroid
                        },
                        BossType = EnemyType.BigGuns,
                        BackGroundImage = "YellowNebula",
                        LevelMusicFileName = "04 Reality.mp3",
                        BossMusicFileName = "05 Systemization.mp3"
                    };
                    global::MvUtils.GameStats.CurrentLevel = 2;
                    break;
                default:
                    specs = new LevelSpecs();
                    break;

            }

            // Create the level.
            var level = LevelManager.CreateLevel(specs);

            // Move the player to the new level.
            var oldLevel = DE.World as Level;
            // The existing Player is moved over only when the current world is a Level; otherwise
            // the new level keeps the Player that CreateLevel gave it.
            if (oldLevel != null) { level.Player = oldLevel.Player; }

            // Change the game-world to the new level.
            DE.World = level;
        }

    }
}
