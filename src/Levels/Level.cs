/*
 * Runs one playable level as a World. Begin loads the level's images, fonts, background, player,
 * HUD and music, and a fade of the black screen then hands control to StartNextWave. Each ordinary
 * wave creates a pool of enemies, and a repeating half-second timer activates one inactive enemy
 * at a time. After WaveDelay, a 0.2 poll waits until no enemy is left in play before starting the
 * next wave. Wave 5 clears the enemies, swaps to boss music and then spawns the boss, whose death
 * shows the level stats and switches to LevelSelect. End disposes the level's assets and the
 * shared level data.
 */
namespace Levels
{
    using Engine;
    using Engine.Audio;
    using Helpers;
    using Metallic_Void;
    using Metallic_Void.Objects.Enemies;
    using Metallic_Void.Objects.Misc;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Objects;
    using System;
    using System.Linq;
    using Utils;
    using Worlds;

    public class Level : World
    {
        #region Delegates
        public delegate void PauseMusicDelegate();
        public delegate void PauseTimersDelegate();
        public delegate void PlayerDiedDelegate();
        #endregion

        #region Fields

        /// <summary>
        /// Upper bound for the random enemy count in CreateEnemies; each enemy type gets a count
        /// between 10 and this value.
        /// </summary>
        public const int MAXOFONEENEMY = 80;
        /// <summary>
        /// Delay handed to the one-shot timer set in StartNextWave that calls WaveOver and ends
        /// spawning for the wave.
        /// </summary>
        public const int WaveDelay = 30;
        public int PowUpDelay = 25;
        public EnemyType BossType;
        public EnemyType[] EnemyTypes;
        /// <summary>
        /// Number of the wave StartNextWave will start. Begin seeds it from the saved current wave
        /// plus one, and each case of the switch advances it except the boss wave.
        /// </summary>
        private uint NextWave;
        private bool ShouldDropPowerUp;
        private bool IsDisposed;

        private float EnemyDelay;
        private double WaveTimer;

        private BaseSprite _blackScreen;
        private BaseSprite _waveText;

        #endregion

        #region Properties

        public BackGround BackGround { get; set; }

        public Player Player;

        public DESong Music { get; set; }

        public DESong BossMusic { get; set; }

        public bool IsLevelOver;

        public XmlLevelHelper XmlLevelHelper;

        public bool RunTimers;
        public bool IsWaveText;
        public bool IsWaveOver;

        #endregion

        public override void Begin()
        {
            Library.LoadImages(ImageHelper.ImagePath, XmlLevelHelper.Images.ToArray());
            Library.LoadFonts("Fonts/", new[] { "Arial20", "OCRAStd20", "Times18", "OCRAStd12" });

            // Get the next wave from the current level.
            NextWave = MvUtils.GameStats.CurrentWave + 1;
            EnemyDelay = 0.2f;

            _blackScreen = new BaseSprite("blackScreen", Vector2.Zero, new Vector2(700, 550), new Color(Color.White, 255), 0);
            // Scales the sprite so it covers the whole camera view, whatever the image's own size.
            _blackScreen.ScaleX = (float)DE.Camera.Width / _blackScreen.Width;
            _blackScreen.ScaleY = (float)DE.Camera.Height / _blackScreen.Height;
            // StartNextWave is the fade's callback, so the first wave is started by this fade
            // rather than directly by Begin.
            _blackScreen.FadeColorForObject("Tint", new Color(0, 0, 0, 0), 1, 0, StartNextWave);

            // Create the Background.
            BackGround = new BackGround(XmlLevelHelper.BackgroundImage);

            // Create the player if they don't already exist.
            if (Player == null)
            {
                // Created only when no player exists yet, with one position 50 pixels below the
                // camera's bottom edge and another 60 pixels above it.
                Player = new Player("Player", new Vector2(DE.Camera.Center.X, DE.Camera.Height + 50), new Vector2(DE.Camera.Center.X, DE.Camera.Height - 60));
                DE.World.Add(Player);
            }

            // Hide the mouse.
            DE.IsMouseVisible = false;

            // Add Hud.
            DE.World.Add(new Hud());

            // Set the music and sound.
            Music = new DESong(string.Format("{0}{1}", MetallicVoid.SongDirectory, XmlLevelHelper.LevelMusic), loop: true, stream: true);
            // Both songs are created looping and streamed, but only the level music plays now; the
            // boss music starts in OnMusicFadeOut.
            BossMusic = new DESong(string.Format("{0}{1}", MetallicVoid.SongDirectory, XmlLevelHelper.BossMusic), loop: true, stream: true);
            Music.Play(MetallicVoid.MusicChannelGroup);
        }

        public override void End()
        {
            // Dispose runs before base.End and releases the songs, the loaded assets and the
            // shared LevelManager data.
            Dispose();
            base.End();
        }

        public override void Update()
        {
            base.Update();
            // The background is held in a property rather than queued with Add, so it is updated
            // here after the active objects.
            BackGround.Update(DE.DeltaTime);
        }

        /// <summary>
        /// Create the enemies for each wave.
        /// </summary>
        public void CreateEnemies()
        {
            // Every enemy of every type is created and added up front. EnemyTimerHandler later
            // activates inactive ones one at a time, and each spawn is recorded in
            // XmlLevelHelper.EnemyHelperList.
            foreach (EnemyType type in EnemyTypes)
            {
                // Create a certain amount of each enemy.
                var count = DE.Random.Next(10, MAXOFONEENEMY);
                for (var i = 0; i < count; i++)
                {
                    // Spawn x is random and kept 50 pixels from each side of the camera; y is 100
                    // pixels above the top.
                    var enemy = Metallic_Void.Objects.Enemies.EnemyFactory.CreateNewEnemy(type, new Vector2(DE.Random.Next(50, DE.Camera.Width - 50), -100), Player);
                    DE.World.Add(enemy);
                    // The recorded type is the name looked up in EnemyTypeDictionary, not the enum
                    // value.
                    XmlLevelHelper.EnemyHelperList.Add(new EnemyHelper() { Position = enemy.Position, Type = Metallic_Void.Objects.Enemies.EnemyFactory.EnemyTypeDictionary[type] });
                }
            }
        }

        /// <summary>
        /// Start the next wave.
        /// </summary>
        public void StartNextWave()
        {
            // Stops the previous wave's spawning timer first so it cannot fire into the new wave.
            DE.TimerManager.ClearTimer(EnemyTimerHandler);
            var bossWave = false;
            // Cases 1 to 4 set the displayed wave, advance NextWave and pick that wave's title
            // sprite. Case 5 leaves NextWave at 5 and marks the boss wave.
            switch (NextWave)
            {
                case 1:
                    MvUtils.GameStats.CurrentWave = 1;
                    NextWave = 2;
                    _waveText = new BaseSprite("Wave1Text", DE.Camera.Center, new Vector2(210, 120), Color.White);
                    break;
                case 2:
                    MvUtils.GameStats.CurrentWave = 2;
                    NextWave = 3;
                    _waveText = new BaseSprite("Wave2Text", DE.Camera.Center, new Vector2(210, 120), Color.White);
                    // From wave 2 on, the power-up delay rises from 25 to 32.
                    PowUpDelay = 32;
                    break;
                case 3:
                    MvUtils.GameStats.CurrentWave = 3;
                    NextWave = 4;
                    _waveText = new BaseSprite("Wave3Text", DE.Camera.Center, new Vector2(210, 120), Color.White);
                    break;
                case 4:
                    MvUtils.GameStats.CurrentWave = 4;
                    NextWave = 5;
                    _waveText = new BaseSprite("Wave4Text", DE.Camera.Center, new Vector2(210, 120), Color.White);
                    break;
                case 5:
                    MvUtils.GameStats.CurrentWave = 5;
                    bossWave = true;

                    // Tweens the level music's volume to zero over 3; OnMusicFadeOut then starts
                    // the boss music.
                    DE.GameTweener.Tween(Music, new { Volume = 0 }, 3).From(new { Volume = Music.Volume }).OnComplete(OnMusicFadeOut);
                    // Queues all remaining regular enemies for removal, which takes effect when
                    // the World's UpdateLists runs.
                    DE.World.RemoveList(DE.World.GetAllObjectsOfType("enemy"));
                    break;
            }

            // The boss wave skips the title, the enemy pool and the timers; the boss arrives
            // through the music-fade callbacks.
            if (!bossWave)
            {
                // The fade's callback hides and drops the title, and Draw checks both before
                // drawing it.
                _waveText.FadeColorForObject("Tint", new Color(0, 0, 0, 0), 2, 0, () => { IsWaveText = false; _waveText = null; });
                _waveText.CenterOrigin();
                IsWaveText = true;

                CreateEnemies();

                // Activates an enemy every half second, repeating, until WaveOver clears this
                // timer after WaveDelay.
                DE.TimerManager.SetTimer(.5f, EnemyTimerHandler, true);
                DE.TimerManager.SetTimer(WaveDelay, WaveOver);
            }
        }

        private void WaveOver()
        {
            DE.TimerManager.ClearTimer(EnemyTimerHandler);
            // Spawning stops, then a repeating 0.2 poll waits for the field to clear.
            DE.TimerManager.SetTimer(.2f, CheckStartNextWave, true);
        }

        /// <summary>
        /// Confirm that all enemies have died.
        /// </summary>
        private void CheckStartNextWave()
        {
            // An enemy counts as done when it is inactive and not invulnerable, including one that
            // was never activated. With 40 enemies and 38 done the method returns and polls again;
            // at 40 of 40 it stops the poll and starts the next wave.
            var allEnemies = DE.World.GetAllObjectsOfType("enemy");
            var deadEnemies = allEnemies.Where(e => !e.IsInvulnerable && !e.IsActive).ToList();

            if (deadEnemies.Count != allEnemies.Count)
                return;

            DE.TimerManager.ClearTimer(CheckStartNextWave);
            StartNextWave();
        }

        public void EnemyTimerHandler()
        {
            var allEnemies = DE.World.GetAllObjectsOfType("enemy");

            // With no objects of type enemy at all, the wave is treated as finished at once.
            if (!allEnemies.Any())
            {
                StartNextWave();
                return;
            }

            var deadEnemies = allEnemies.Where(e => !e.IsInvulnerable && !e.IsActive).ToList();

            // When every enemy is already active or invulnerable, this tick activates nothing.
            if (!deadEnemies.Any())
                return;

            // One random candidate is activated and counted in TotalEnemies, so a wave's enemies
            // enter play one per tick.
            deadEnemies[DE.Random.Next(0, deadEnemies.Count)].IsActive = true;
            MvUtils.GameStats.TotalEnemies += 1;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the background, the black screen and the wave title before the world's active
            // objects.
            BackGround.Draw(spriteBatch);
            _blackScreen.Draw(spriteBatch);

            if (_waveText != null && IsWaveText)
            {
                _waveText.Draw(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // IsDisposed makes a second call do nothing; it is set only on the disposing path.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    BackGround = null;
                    _waveText = null;
                    Library.ClearLists();
                    // Clears the static helper in LevelManager, which is the same object as this
                    // level's XmlLevelHelper, so its lists are gone afterwards.
                    LevelManager.CleanUp();
                    Music.Destroy();
                    BossMusic.Destroy();

                    IsDisposed = true;
                }
            }
        }

        public void OnBossKilled()
        {
            // Puts the player in the outro state and shows the level stats. After a timer of 5,
            // the black screen fades to a full white tint and its callback replaces the world with
            // LevelSelect.
            Player.GoToState("outro");
            DE.World.Add(new LevelStats());

            // Transition out & Launch game
            DE.GameTweener.Tween(BossMusic, new { Volume = 0 }, 4).From(new { Volume = BossMusic.Volume });
            DE.TimerManager.SetTimer(5, () =>
            {
                _blackScreen.FadeColorForObject("Tint", new Color(Color.White, 255), 1, 0, () => { DE.World = new Metallic_Void.Worlds.LevelSelect(); });
            });
        }

        private void OnMusicFadeOut()
        {
            // The boss music starts at zero volume before Resume, so it stays silent until the
            // tween raises it to 1; the tween's completion spawns the boss.
            BossMusic.Play(MetallicVoid.MusicChannelGroup, true);
            BossMusic.Volume = 0;
            BossMusic.Resume();
            DE.GameTweener.Tween(BossMusic, new { Volume = 1 }, 3).From(new { Volume = 0 }).OnComplete(OnBossMusicFadeIn);
        }

        private void OnBossMusicFadeIn()
        {
            // Looks up the boss position by the lower-cased BossName, which CreateLevel set from
            // the boss type's enum name, and hands OnBossKilled to the factory as the boss's
            // callback.
            DE.World.Add(Metallic_Void.Objects.Enemies.EnemyFactory.CreateNewBoss(BossType, Metallic_Void.Objects.Enemies.EnemyFactory.BossPositionDictionary[XmlLevelHelper.BossName.ToLower()], OnBossKilled));
        }

        /// <summary>
        /// If the player dies, put all active objects in immunity
        /// </summary>
        internal void PlayerDied()
        {
            // Every active object is sent into the immune state.
            foreach (GameObject obj in DE.World.GObjs.Values.SelectMany(objs => objs.Where(o => o.IsActive)))
            {
                obj.GoToState("immune");
            }
        }
    }
}
