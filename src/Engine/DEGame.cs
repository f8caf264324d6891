using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Utils;

namespace Engine
{
    public class DEGame : Game
    {
        // Allows to start, stop and draw Game entities
        // and save global common variables and methods
        // that do not fit in the framework classes.
        public bool IsPaused { get; set; }
        public static bool IsFullScreen { get; set; }

        private SpriteBatch _spriteBatch;

        protected override void Initialize()
        {
            DE.Initialize(this, GraphicsDevice, Content);

            // DE.Initialize queues a World, so it becomes current here before the first Update.
            this.CheckWorld();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {
            DE.SoundSystem.Destroy();
            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is read before the pause check so P is still detected while paused.
            Utils.DEInput.Update();
            DE.SoundSystem.Update();

            if (Utils.DEInput.IsNewKeyPress(Keys.P))
            {
                //detect pause
                IsPaused = !IsPaused;
                if (IsPaused)
                {
                    MediaPlayer.Pause();
                }
                else
                {
                    MediaPlayer.Resume();
                }
            }
            // While paused, the world, tweens and timers stop, DeltaTime keeps its last value, and
            // Escape and Back are not checked.
            if (IsPaused)
            {
                base.Update(gameTime);
                return;
            }

            // DeltaTime is in seconds.
            DE.DeltaTime = (float) gameTime.ElapsedGameTime.TotalSeconds;

            DE._world.Update();

            // Add & Remove entities in Update and
            // Render Loops in the World
            DE._world.UpdateLists();

            //check for new world
            if (DE._nextWorld != null)
            {
                // A queued world replaces the current one only after the current one has updated
                // this frame. Tweens and timers then run in the same frame.
                this.CheckWorld();
            }

            DE.GameTweener.Update(DE.DeltaTime);
            DE.TimerManager.Update();

            if (DEInput.IsNewButtonPress(Buttons.Back, PlayerIndex.One)
                || DEInput.IsNewKeyPress(Keys.Escape))
            {
                Exit();
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            //This will scale the World visually.
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, DE.Camera.Get_Transformation());
            DE.World.Draw(_spriteBatch);
            _spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Order matters. The old world ends and flushes its lists before the swap. The new world
        /// flushes both before and after Begin, so entities added in Begin are live before its
        /// first Update.
        /// </summary>
        private void CheckWorld()
        {
            //check for an existing world
            if (DE._nextWorld == null)
            {
                return;
            }

            //if we have a current world, destroy it
            if (DE._world != null)
            {
                DE._world.End();
                DE._world.UpdateLists();
            }
            //Set and build the next world
            DE._world = DE._nextWorld;
            DE._nextWorld = null;
            DE._world.UpdateLists();
            DE._world.Begin();
            DE._world.UpdateLists();
        }
    }
}
