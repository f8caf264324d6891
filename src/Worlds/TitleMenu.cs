/*
 * Runs the title screen. The constructor loads fonts and images, builds the background, title,
 * overlay and start button, starts the title song and shows the mouse. Update switches the start
 * button's frame between idle, hover and clicked. A click starts fading the overlay to opaque, and
 * when that fade completes, OnStartFadeOut replaces the world with LevelSelect and hands the
 * playing song over to it. _isFadeOut blocks further clicks and makes Draw include the overlay.
 */
using System;
using Engine;
using Engine.Audio;
using Helpers;
using Metallic_Void;
using Metallic_Void.Objects;
using Metallic_Void.Worlds;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Utils;

namespace Worlds
{
    // This state handles the title menu, and navigation to the instructions & credits
    public class TitleMenu : World
    {
        public DESong TitleMusic;
        private BaseSprite _titleText, _background, _blackScreen;
        private SpriteSheet _startButton, _aboutButton;
        /// <summary>
        /// Set once by the first click and never cleared; it gates both input and overlay drawing.
        /// </summary>
        private bool _isFadeOut = false;
        private Action _onFadeOut = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TitleMenu"/> class.
        /// </summary>
        public TitleMenu()
        {
            // Clear out any old lists.
            Library.ClearLists();

            Library.LoadFonts("Fonts/", new[] {"Arial20", "OCRAStd20", "Times18", "OCRAStd12"});
            Library.LoadImages(ImageHelper.ImagePath, new[] { "Metallic_Void", "BlueNebula", "StartButton", "AboutButton", "blackScreen" });

            // Create Sprites
            _titleText = new BaseSprite("Metallic_Void", new Vector2(DE.Camera.Center.X, 100), new Vector2(400, 150), Color.White, 0.9f);
            _titleText.CenterOrigin();

            _background = new BaseSprite("BlueNebula", Vector2.Zero, new Vector2(1024), Color.White, 1f);
            _background.ScaleX = (float)DE.Camera.Width/_background.Width;

            // Starts transparent black and is drawn only after a click, then stretched to cover
            // the whole camera.
            _blackScreen = new BaseSprite("blackScreen", Vector2.Zero, new Vector2(700, 550), new Color(0,0,0,0), 0f);
            _blackScreen.ScaleX = (float)DE.Camera.Width / _blackScreen.Width;
            _blackScreen.ScaleY = (float)DE.Camera.Height / _blackScreen.Height;

            // pos, fixedsize, sheet, graphicSize
            _startButton = new SpriteSheet("StartButton", new Vector2(DE.Camera.Center.X, 300), new Vector2(150,30), new Point(1,3), Color.White, Vector2.Zero, 0.1f);
            _startButton.CenterOrigin();

            _aboutButton = new SpriteSheet("AboutButton", new Vector2(DE.Camera.Center.X, 340), new Vector2(150,30), new Point(1,3));
            _aboutButton.CenterOrigin();

            // Start playing menu/instructions/credits title music here.
            TitleMusic = new DESong(string.Format("{0}01 Metallic Void.mp3", MetallicVoid.SongDirectory), true, true);
            TitleMusic.Play(MetallicVoid.MusicChannelGroup, false);

            // Make the mouse visible.
            DE.IsMouseVisible = true;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public override void Update()
        {
            if (!_isFadeOut)
            {
                // The click case is tested first, because the hover case would also match while
                // the button is pressed.
                if (_startButton.Bounds.Contains(DEInput.MousePosition) && DEInput.IsLeftMouseDown())
                {
                    _startButton.GoToAndStop(new Point(0, 2));
                    _isFadeOut = true;
                    _onFadeOut = OnStartFadeOut;
                    // Fades the overlay's Tint to opaque, and _onFadeOut runs when the fade
                    // completes.
                    _blackScreen.FadeColorForObject("Tint", new Color(Color.White, 255), 1f, 0f, _onFadeOut);
                }
                else if (_startButton.Bounds.Contains(DEInput.MousePosition))
                {
                    _startButton.GoToAndStop(new Point(0, 1));
                }
                else
                {
                    _startButton.GoToAndStop(Point.Zero);
                }
            }

            // base.Update runs every frame, including during the fade.
            base.Update();
        }

        /// <summary>
        /// Ends this instance.
        /// </summary>
        public override void End()
        {
        }

        /// <summary>
        /// Draws the specified sprite batch.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            _background.Draw(spriteBatch);
            _titleText.Draw(spriteBatch);
            _startButton.Draw(spriteBatch);

            // Drawn last so the fading overlay covers everything else.
            if (_isFadeOut) { _blackScreen.Draw(spriteBatch); }
        }

        private void OnStartFadeOut()
        {
            // LevelSelect.Begin creates a song only when Music is null, so handing over TitleMusic
            // keeps the title track playing without starting a second copy.
            DE.World = new LevelSelect() { Music = TitleMusic };
        }

    }
}
