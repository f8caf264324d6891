/*
 * Drives the running game like a player through a shared fixture, one test per job. Each test
 * builds a menu or level with Show or StartLevel, moves the mouse and sends input strings, then
 * polls game state with WaitUntil and reads it through Run before asserting. All tests share one
 * game through the "game" collection, so the constructor resets speed, the mouse button and the
 * cursor before each one. Speed is raised for long stretches of play and set back to 1 where
 * timing matters. Private fields of game objects are read by name through GameFixture.Field.
 */
using System;
using System.IO;
using System.Linq;
using Engine;
using Levels;
using Metallic_Void.Objects.Enemies;
using Metallic_Void.Worlds;
using Microsoft.Xna.Framework;
using MvUtils;
using Objects;
using Worlds;
using Xunit;

namespace MetallicVoid.Tests
{
    /// <summary>
    /// One test a job, played through the game's window with the mouse and keys.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        /// <summary>
        /// Fixture injected by xUnit for the "game" collection; live game state is queried and
        /// driven through it.
        /// </summary>
        private readonly GameFixture _game;

        public JobTests(GameFixture game)
        {
            _game = game;
            _game.Speed = 1;
            // Releases mouse button 1 in case an earlier test ended, or failed, while holding it,
            // as Job7 does through a whole boss fight.
            _game.Input("mouseup 1");
            // Parks the cursor away from the title's start button at (512, 270) and the
            // level-select icons, so no test starts with a hover.
            _game.Move(600, 500);
        }

        private Player Player()
        {
            // The cast throws if the current world is a menu rather than a Level, so this is only
            // called after a level has started.
            return _game.Run(() => ((Level)DE.World).Player);
        }

        private int Count(string type)
        {
            // Counts objects of one type in the current world; the type names passed here are
            // lower case.
            return _game.Run(() => DE.World.GetAllObjectsOfType(type).Count);
        }

        [Fact]
        public void Job1_StartOpensTheTitleMenuWithItsMusic()
        {
            var title = _game.Show(() => new TitleMenu());
            // The test expects this sheet on frame (0, 1) once hovered and on (0, 2) once pressed.
            var button = GameFixture.Field<SpriteSheet>(title, "_startButton");

            _game.Move(512, 270);
            _game.WaitUntil(() => button.CurrentFrame == new Point(0, 1), 5);
            _game.Input("mousedown 1");
            _game.WaitUntil(() => button.CurrentFrame == new Point(0, 2), 5);
            // The title music plays at full volume while the menu is open.
            Assert.Equal(1f, _game.Run(() => title.TitleMusic.Volume));
        }

        [Fact]
        public void Job2_StartFadesIntoTheLevelSelectWithTheSameMusic()
        {
            var title = _game.Show(() => new TitleMenu());

            _game.Click(512, 270);
            _game.WaitUntil(() => DE.World is LevelSelect, 5);
            // Assert.Same checks that the level select keeps the title's own song object rather
            // than loading a new one.
            Assert.Same(title.TitleMusic, _game.Run(() => ((LevelSelect)DE.World).Music));
        }

        [Fact]
        public void Job3_EachBossIconBuildsItsLevel()
        {
            // Each row gives the icon's screen position, its private field name, and the enemy
            // types, boss and background the level built from it must have.
            var levels = new[]
            {
                new { X = 100, Y = 668, Icon = "_spike", Enemies = new[] { EnemyType.Bat, EnemyType.Bot, EnemyType.Claw }, Boss = EnemyType.Spike, Background = "BlueNebula" },
                new { X = 100, Y = 100, Icon = "_bigGuns", Enemies = new[] { EnemyType.Bat, EnemyType.Bot, EnemyType.Claw, EnemyType.Asteroid }, Boss = EnemyType.BigGuns, Background = "YellowNebula" }
            };
            foreach (var expected in levels)
            {
                // Deleting the save first means the check at the end of the loop can only pass on
                // what this click wrote; File.Delete does nothing if the file is absent.
                File.Delete("Content/Save/Save.xml");
                var select = _game.Show(() => new LevelSelect());
                var icon = GameFixture.Field<BaseSprite>(select, expected.Icon);

                _game.Move(expected.X, expected.Y);
                // Hovering scales the icon to 1.2, which shows the hover was seen before the
                // click.
                _game.WaitUntil(() => icon.ScaleX == 1.2f, 5);
                _game.Click(expected.X, expected.Y);
                // Music dropping below full volume shows the fade-out began before the world
                // switched to the level.
                _game.WaitUntil(() => select.Music.Volume < 1, 5);
                _game.WaitUntil(() => DE.World is Level, 5);

                var level = _game.Run(() => (Level)DE.World);
                Assert.Equal(expected.Enemies, level.EnemyTypes);
                Assert.Equal(expected.Boss, level.BossType);
                Assert.Equal(expected.Background, level.XmlLevelHelper.BackgroundImage);
                // The save file records the boss name as the text of a BossName element.
                Assert.Contains("<BossName>" + expected.Boss + "</BossName>", File.ReadAllText("Content/Save/Save.xml"));
            }
        }

        [Fact]
        public void Job4_TheLevelRunsFourWavesOfThirtySeconds()
        {
            var level = _game.StartLevel(1, 0);
            // The Y of the background's first image is kept so the end of the test can show that
            // the background moved.
            var background = _game.Run(() => GameFixture.Field<BaseSprite>(level.BackGround, "_image1").Y);
            // Health this high keeps the ship alive through all four waves.
            _game.Run(() => GameStats.PlayerHealth = 1000000);
            _game.Speed = 5;

            // Wave timing is measured from the moment wave 1 begins, with a 60 s limit on the
            // wait.
            double start = _game.SecondsWhen(() => GameStats.CurrentWave == 1, 60);
            for (uint wave = 1; wave <= 4; wave++)
            {
                // Clock and total enemy count at the start of the wave are the base for the
                // wake-rate check below.
                var (from, woken) = _game.Run(() => (_game.Game.Seconds, GameStats.TotalEnemies));
                Assert.True(_game.Run(() => level.IsWaveText));
                Assert.True(Count("enemy") >= 30);

                // One enemy wakes every 0.5 s.
                _game.Wait(5);
                var (now, awake) = _game.Run(() => (_game.Game.Seconds, GameStats.TotalEnemies));
                // Example: 5.1 s elapsed gives 10 halves, so between 9 and 11 enemies must have
                // woken; the one-either-way margin allows for frame boundaries.
                int halves = (int)((now - from) / 0.5);
                Assert.InRange(awake - woken, halves - 1, halves + 1);

                // The wave ends once its woken enemies are gone, and not before 30 s.
                double end = _game.SecondsWhen(() =>
                {
                    // Each poll kills every visible active enemy, so the wave can end as soon as
                    // the game allows and only the 30 s floor holds it back.
                    foreach (var enemy in DE.World.GetAllObjectsOfType("enemy").Cast<Enemy>().Where(e => e.IsActive && e.Visible).ToList())
                        enemy.TakeHit(1000);
                    return GameStats.CurrentWave != wave;
                }, 60);
                Assert.True(end - start >= 30);
                // The next wave's 30 s is measured from this wave's end.
                start = end;
            }

            // After four waves the counter reads 5.
            Assert.Equal(5u, _game.Run(() => GameStats.CurrentWave));
            // Precision 1 compares to one decimal place, so the ship must sit 60 px above the
            // camera's bottom edge.
            Assert.Equal(_game.Run(() => DE.Camera.Height - 60f), Player().Y, 1);
            Assert.Equal(1, Count("hud"));
            // A different Y shows the background scrolled during the waves.
            Assert.NotEqual(background, _game.Run(() => GameFixture.Field<BaseSprite>(level.BackGround, "_image1").Y));
        }

        [Fact]
        public void Job5_ThePlayerStaysOnScreenAndShootsEnemies()
        {
            _game.StartLevel(2, 0);
            _game.Run(() => { GameStats.PlayerHealth = 1000000; GameStats.LaserLevel = 3; });
            var player = Player();
            // Steering starts only once the ship is in its active state.
            _game.WaitUntil(() => player.GetCurrentStateName() == "active", 10);

            float x = _game.Run(() => player.X);
            _game.Input("keydown a");
            // Confirming a first move left shows the key took effect before the speed-up.
            _game.WaitUntil(() => player.X < x, 5);
            _game.Speed = 10;
            _game.Wait(4);
            _game.Input("keyup a");
            // Four seconds at speed 10 is enough to reach the left edge, and the test expects X
            // held there at 20.
            Assert.Equal(20f, _game.Run(() => player.X));
            _game.Speed = 1;

            var rock = _game.Run(() =>
            {
                // The asteroid is placed straight above the ship at y 250 and activated at once,
                // so straight shots reach it.
                var asteroid = new Asteroid("enemy", new Vector2(player.X, 250));
                DE.World.Add(asteroid).IsActive = true;
                return asteroid;
            });
            int score = _game.Run(() => GameStats.Score);
            _game.Input("mousedown 1");
            // With LaserLevel 3, holding fire is expected to put four ship lasers in the world at
            // once.
            _game.WaitUntil(() => DE.World.GetAllObjectsOfType("shiplaser").Count == 4, 5);
            _game.WaitUntil(() => rock.Health < 100, 5);
            _game.WaitUntil(() => DE.World.GetAllObjectsOfType("shipmissle").Count >= 2, 5);
            _game.WaitUntil(() => rock.GetCurrentStateName() == "exploding", 5);
            _game.Input("mouseup 1");
            // Killing the rock must add at least its PointValue to the score.
            Assert.True(_game.Run(() => GameStats.Score) >= score + rock.PointValue);
            // At least one text object is expected after the kill.
            Assert.True(Count("text") >= 1);
        }

        [Fact]
        public void Job6_HitsCostHealthThenLives()
        {
            var level = _game.StartLevel(1, 0);
            // One life and 100 health let a single laser show the health loss and later hits the
            // loss of lives.
            _game.Run(() => { GameStats.PlayerHealth = 100; GameStats.Lives = 1; });
            var player = Player();
            // The wave's enemies stay asleep, so only this test's lasers hit the ship.
            _game.WaitUntil(() => GameStats.CurrentWave == 1, 5);
            // ClearTimer finds the timer by the handler it was set with, so clearing
            // EnemyTimerHandler stops the level's enemy timer.
            _game.Run(() => DE.TimerManager.ClearTimer(level.EnemyTimerHandler));
            _game.WaitUntil(() => player.GetCurrentStateName() == "active", 10);

            // The enemy laser starts 80 px above the ship and is given the ship, so it is the only
            // thing that can hit it.
            _game.Run(() => DE.World.Add(new EnemyLaser("EnemyLaser", player.Position - new Vector2(0, 80), player)));
            _game.WaitUntil(() => player.GetCurrentStateName() == "flashing", 5);
            // The laser must cost at least 20 health and put the ship in its flashing state.
            Assert.True(_game.Run(() => GameStats.PlayerHealth) <= 80);

            // The shield lasts while a hit leaves it health.
            Assert.True(_game.Run(() => { player.Shield.Activate(); player.Shield.TakeHit(51); return player.Shield.IsActive; }));

            // A fatal hit, the second of two in one frame as two overlapping enemies give: the
            // ship explodes, comes back and loses its last life; the next stays down.
            for (int life = 0; life >= -1; life--)
            {
                _game.WaitUntil(() => player.GetCurrentStateName() == "active", 10);
                // Example: at 30 health the first hit leaves 10 and the second is fatal, so both
                // land in one frame.
                _game.Run(() => { GameStats.PlayerHealth = 30; player.TakeHit(20); player.TakeHit(20); });
                _game.WaitUntil(() => player.GetCurrentStateName() == "exploding", 5);
                _game.WaitUntil(() => player.GetCurrentStateName() != "exploding", 10);
                // Four more seconds let the respawn or death settle before the state is read.
                _game.Wait(4);
                // First pass: the ship returns visible and not dead; second pass: it stays dead.
                Assert.Equal(life == 0, _game.Run(() => player.Visible));
                Assert.Equal(life != 0, _game.Run(() => player.GetCurrentStateName() == "dead"));
                // Lives read 0 after both passes: the first death uses the last life.
                Assert.Equal(0, _game.Run(() => GameStats.Lives));
            }
        }

        [Fact]
        public void Job7_EachBossFightsUntilKilledThenTheLevelEnds()
        {
            // Runs the same fight for both boss levels.
            foreach (uint number in new uint[] { 1, 2 })
            {
                var level = _game.StartLevel(number, 4);
                _game.Run(() => { GameStats.PlayerHealth = 1000000; GameStats.Lives = 3; });
                _game.Speed = 5;
                _game.WaitUntil(() => GameStats.CurrentWave == 5, 10);
                // Wave 5 has no regular enemies; the boss arrives on its own.
                Assert.Equal(0, Count("enemy"));
                _game.WaitUntil(() => Count("boss") == 1, 30);
                // Boss music plays at full volume during the fight.
                Assert.Equal(1f, _game.Run(() => level.BossMusic.Volume));
                var boss = _game.Run(() => (Boss)DE.World.GetAllObjectsOfType("boss")[0]);

                // A hit that leaves a turret or gun half its health doesn't destroy it.
                Func<GameObject, bool> activePart = e => (e is Turret || e is DoubleGun) && e.GetCurrentStateName() == "active";
                _game.WaitUntil(() => DE.World.GetAllObjectsOfType("enemy").Any(activePart), 30);
                Assert.Equal("active", _game.Run(() =>
                {
                    var part = (Enemy)DE.World.GetAllObjectsOfType("enemy").First(activePart);
                    // Example: a part at 41 health takes (41 + 1) / 2 = 21 and keeps 20; at 40 it
                    // takes 20 and keeps 20.
                    part.TakeHit((part.Health + 1) / 2);
                    return part.GetCurrentStateName();
                }));

                // The ship fires all through the fight; its shots and these hits bring the boss down.
                _game.Move(600, 500);
                _game.Input("mousedown 1");
                _game.WaitUntil(() =>
                {
                    // Every poll hits each active part and the boss for 20, with up to 120 s for
                    // the boss to reach its exploding state.
                    foreach (var part in DE.World.GetAllObjectsOfType("enemy").Cast<Enemy>().Where(e => e.GetCurrentStateName() == "active"))
                        part.TakeHit(20);
                    boss.TakeHit(20);
                    return boss.GetCurrentStateName() == "exploding";
                }, 120);
                // Hits on the exploding boss score nothing more.
                int score = _game.Run(() => GameStats.Score);
                Assert.Equal(score, _game.Run(() => { boss.TakeHit(20, true); return GameStats.Score; }));

                _game.WaitUntil(() => level.Player.GetCurrentStateName() == "outro", 10);
                // One stats object appears once the ship begins its outro.
                Assert.Equal(1, Count("stats"));
                _game.Wait(2);
                // Two seconds into the outro no ship lasers remain, although button 1 is still
                // held.
                Assert.Equal(0, Count("shiplaser"));
                // The ship is expected to move to within 10 px of the world's centre before the
                // level select returns.
                _game.WaitUntil(() => Vector2.Distance(level.Player.Position, DE.WorldCenter) <= 10, 10);
                _game.WaitUntil(() => DE.World is LevelSelect, 20);
                _game.Input("mouseup 1");
                _game.Wait(0.5);
                // The game must still be running after the return to the level select and the
                // button release.
                Assert.True(_game.IsRunning);
            }
        }

        [Fact]
        public void Job8_PPausesAndResumesAndEscapeQuits()
        {
            // P toggles pause: the first press pauses, the second resumes.
            _game.Press("p");
            _game.WaitUntil(() => _game.Game.IsPaused, 5);
            _game.Press("p");
            _game.WaitUntil(() => !_game.Game.IsPaused, 5);
            _game.Press("Escape");
            // Escape is checked through the ExitRequested flag.
            _game.WaitUntil(() => _game.Game.ExitRequested, 5);
        }
    }
}
