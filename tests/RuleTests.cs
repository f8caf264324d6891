/*
 * Checks the engine rules the jobs depend on: the world's queued object lists, named states,
 * timers, song volume and tweens, level creation and saving, the image library, sprite sheets and
 * flocking. Some tests build objects on the test thread and step them by hand with Update or
 * UpdateLists; others pass their body to Run, notably where it sets or reads game statics such as
 * DE.DeltaTime, DE.GameTweener or Library. The Probe class counts state updates and add and remove
 * callbacks, so a test can see which state ran and how often the lifecycle hooks fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Engine.Audio;
using Helpers;
using Levels;
using Metallic_Void;
using Metallic_Void.MvUtils;
using Metallic_Void.Objects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Objects;
using Utils;
using Xunit;

namespace MetallicVoid.Tests
{
    /// <summary>
    /// The rules the jobs rest on, run on the game's thread between its frames.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        private readonly GameFixture _game;

        public RuleTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Two states whose names differ only in case add 1 and 100 to Updates, so the count shows
        /// which one a state lookup ran.
        /// </summary>
        private class Probe : GameObject
        {
            public int Updates, AddedCalls, RemovedCalls;

            public Probe(string type)
            {
                ObjType = type;
                AddState("Active", new State(deltaTime => Updates++));
                AddState("active", new State(deltaTime => Updates += 100));
            }

            /// <summary>
            /// Counts how often the world reports this object added; Removed counts removals the
            /// same way.
            /// </summary>
            public override void Added() { AddedCalls++; }
            public override void Removed() { RemovedCalls++; }
        }

        [Fact]
        public void WorldQueuesChangesIntoLowerCasedTypeLists()
        {
            var world = new World();
            var first = new Probe("Enemy");
            var second = new Probe("enemy");

            // Adding the same object twice before a flush must still call Added only once, as the
            // check after the flush shows.
            world.Add(first);
            world.Add(first);
            // Adds are queued: nothing is listed until UpdateLists runs.
            Assert.Empty(world.GetAllObjectsOfType("enemy"));
            world.UpdateLists();
            world.Add(second);
            world.UpdateLists();

            // "Enemy" and "enemy" share one list in adding order, and the lookup with "ENEMY"
            // finds it, so types are matched ignoring case.
            Assert.Equal(new GameObject[] { first, second }, world.GetAllObjectsOfType("ENEMY"));
            Assert.Same(world, first.World);
            Assert.Equal(1, first.AddedCalls);

            var queued = new Probe("enemy");
            world.Add(queued);
            // Removing an object whose add is still queued cancels the add, so it is never listed
            // and Added is never called.
            world.Remove(queued);
            world.RemoveList(world.GetAllObjectsOfType("enemy"));
            world.UpdateLists();

            Assert.Empty(world.GetAllObjectsOfType("enemy"));
            // Once emptied, a type's key is dropped from GObjs altogether, and removed objects
            // lose their World reference.
            Assert.False(world.GObjs.ContainsKey("enemy"));
            Assert.Null(first.World);
            Assert.Equal(1, second.RemovedCalls);
            Assert.Equal(0, queued.AddedCalls);
            // A cancelled object can still be added later, and Added then runs normally.
            world.Add(queued);
            world.UpdateLists();
            Assert.Equal(1, queued.AddedCalls);

            world.Add(new Probe("a"));
            world.Add(new Probe("b"));
            world.UpdateLists();
            // RemoveList<Probe>() removes objects of that class across all type names, leaving
            // GObjs empty.
            world.RemoveList<Probe>();
            world.UpdateLists();
            Assert.Empty(world.GObjs);
        }

        /// <summary>
        /// Boss subclass built with a null argument that counts calls to PhaseFour.
        /// </summary>
        private class FourPhaseBoss : Boss
        {
            public int PhaseFourUpdates;

            public FourPhaseBoss() : base(null) { }

            public override void PhaseFour(float deltaTime) { PhaseFourUpdates++; }
        }

        [Fact]
        public void StatesAreFoundIgnoringCaseAndAnUnknownOneStopsUpdates()
        {
            var probe = new Probe("probe");

            // "ACTIVE" must run the "Active" state (1, not 100) while its name reads back as
            // "active".
            probe.GoToState("ACTIVE");
            probe.Update(0.1f);
            Assert.Equal(1, probe.Updates);
            Assert.Equal("active", probe.GetCurrentStateName());

            // An unknown name clears the current state: the name becomes null and Update no longer
            // runs any state.
            probe.GoToState("missing");
            probe.Update(0.1f);
            Assert.Equal(1, probe.Updates);
            Assert.Null(probe.GetCurrentStateName());

            var boss = _game.Run(() => new FourPhaseBoss());
            // The "phasefour" state is expected to run the PhaseFour override.
            boss.GoToState("phasefour");
            boss.Update(0.1f);
            Assert.Equal(1, boss.PhaseFourUpdates);
        }

        [Fact]
        public void TimersFireOnceOrLoopUntilCleared()
        {
            _game.Run(() =>
            {
                var timers = new TimerManager();
                int once = 0, looped = 0, gun = 0;
                Action tick = () => looped++;
                // Trace at 0.25 s a step: the first update fires the 0.25 s timer, which clears
                // the looping tick before its first 0.5 s, so looped stays 0. Eight more updates
                // cover 2 s: the 1 s timer fires once, and the re-set tick and the started gun
                // timer each fire every 0.5 s, four times.
                timers.SetTimer(1f, () => once++);
                timers.SetTimer(0.5f, tick, true);
                // A callback may clear another timer in the same update, as a new wave clears
                // the last one's.
                timers.SetTimer(0.25f, () => timers.ClearTimer(tick));
                var fire = new Timer(0.5f).OnComplete(() => gun++);
                timers.AddTimer(fire);

                // Timers read their step from DE.DeltaTime, so it is set here and used by each
                // Update.
                DE.DeltaTime = 0.25f;
                timers.Update();
                Assert.Equal(0, looped);

                timers.SetTimer(0.5f, tick, true);
                // The gun timer was added stopped and only counts once started.
                fire.Start();
                for (int i = 0; i < 8; i++) timers.Update();
                Assert.Equal(1, once);
                Assert.Equal(4, looped);
                Assert.Equal(4, gun);

                timers.ClearTimer(tick);
                fire.Stop();
                timers.Update();
                timers.Update();
                Assert.Equal(4, looped);
                Assert.Equal(4, gun);
                // After ClearTimer and Stop, two more updates change nothing and the timer reports
                // not running.
                Assert.False(fire.IsRunning);
            });
        }

        [Fact]
        public void SongVolumeFadesThroughTheGameTweenerAndAMissingFileFails()
        {
            _game.Run(() =>
            {
                var song = new DESong(Metallic_Void.MetallicVoid.SongDirectory + "02 Construct.mp3", true, true);
                bool done = false;
                song.Play(Metallic_Void.MetallicVoid.MusicChannelGroup);
                // Tweens volume from 0.8 to 0 over 3 s; From sets the start value immediately.
                DE.GameTweener.Tween(song, new { Volume = 0 }, 3).From(new { Volume = 0.8f }).OnComplete(() => done = true);
                Assert.Equal(0.8f, song.Volume);

                DE.GameTweener.Update(1.5f);
                // Halfway through, at 1.5 s, the volume is 0.4 to three places, so the fade is
                // linear.
                Assert.Equal(0.4f, song.Volume, 3);
                DE.GameTweener.Update(1.5f);
                Assert.Equal(0f, song.Volume);
                Assert.True(done);

                song.Volume = 2;
                // A volume above 1 is clamped to 1, and Stop drops the volume to 0.
                Assert.Equal(1f, song.Volume);
                song.Stop();
                Assert.Equal(0f, song.Volume);

                var missing = Assert.Throws<Exception>(() => new DESong(Metallic_Void.MetallicVoid.SongDirectory + "missing.mp3", true, true));
                // A file that can't be opened makes the constructor throw, with a message starting
                // "Failed to create stream".
                Assert.StartsWith("Failed to create stream", missing.Message);
            });
        }

        [Fact]
        public void CreateLevelListsItsImagesAndSavesThem()
        {
            var level = _game.Run(() => LevelManager.CreateLevel(new LevelSpecs
            {
                EnemyTypes = new[] { EnemyType.Bat, EnemyType.Bot },
                BossType = EnemyType.Spike,
                BackGroundImage = "BlueNebula",
                LevelMusicFileName = "02 Construct.mp3",
                BossMusicFileName = "03 Initiation.mp3"
            }));

            var images = level.XmlLevelHelper.Images;
            // Each enemy's image is followed by its explosion, though "Bot" is directly followed
            // by three other images rather than its explosion.
            Assert.Equal(new[] { "Bat", "BatExplosion", "Bot" }, images.Take(3));
            Assert.Equal(images.IndexOf("Bot") + 4, images.IndexOf("BlueNebula"));
            // After the background come the common images, then the boss's first image,
            // "SpikeBase".
            Assert.Equal("SpikeBase", images[images.IndexOf("BlueNebula") + 1 + Helpers.ImageHelper.CommonImages.Length]);

            // CreateLevel also writes the level to the save file, whose images and boss details
            // must match.
            var saved = XmlManager.Load<XmlLevelHelper>("Content/Save/Save.xml");
            Assert.Equal(images, saved.Images);
            Assert.Equal("Spike", saved.BossName);
            Assert.Equal("03 Initiation.mp3", saved.BossMusic);
            // Saving to the directory path is expected to return false.
            Assert.False(XmlManager.Save("Content/Save", saved));
        }

        [Fact]
        public void TheLibraryKeepsANameOnceAndForgetsItWhenCleared()
        {
            _game.Show(() => new Worlds.TitleMenu());
            _game.Run(() =>
            {
                // Loading "Ship" twice must keep a single entry.
                Library.LoadImages(ImageHelper.ImagePath, "Ship", "Ship");
                var sprite = new BaseSprite("Ship", Vector2.Zero);
                Library.ClearLists();

                Assert.Null(Library.GetTexture("Ship"));
                // A sprite made before ClearLists keeps its texture, 40 px wide, after the library
                // forgets the name.
                Assert.Equal(40, sprite.Image.Width);
                var missing = Assert.Throws<Exception>(() => new BaseSprite("Ship", Vector2.Zero));
                // A new sprite for a missing name throws this exact message.
                Assert.Equal("The image 'Ship' doesn't exist in the library", missing.Message);
            });
        }

        [Fact]
        public void SheetsPlayFromTheirStartCellBothWaysAndHoldAStoppedFrame()
        {
            _game.Run(() =>
            {
                Library.LoadImages(ImageHelper.ImagePath, "ShipExplosion");
                // A 7x2 sheet that starts on its second row, flipped vertically.
                var sheet = new SpriteSheet("ShipExplosion", Vector2.Zero, new Point(0, 1), Color.White, new Vector2(150), new Point(7, 2),
                    Vector2.Zero, Vector2.Zero, Vector2.Zero, 1, 0.5f, 2f, 1, 0.3f) { loop = true };
                // The long constructor sets rotation 0.5, scale 2, a vertical flip and layer depth
                // 0.3.
                Assert.Equal((0.5f, 2f, SpriteEffects.FlipVertically, 0.3f), (sheet.Rotation, sheet.Scale, sheet.SpriteEffect, sheet.LayerDepth));
                Assert.Equal(new Point(0, 1), sheet.CurrentFrame);
                for (int i = 0; i < 7; i++) sheet.Update(0.1f);
                // Each 0.1 s update moves one column, so seven updates wrap the 7-column row back
                // to the start cell (0, 1).
                Assert.Equal(new Point(0, 1), sheet.CurrentFrame);

                sheet.GoToAndStop(new Point(3, 1));
                sheet.Update(0.1f);
                // GoToAndStop holds the frame through later updates.
                Assert.Equal(new Point(3, 1), sheet.CurrentFrame);

                var backward = new SpriteSheet("ShipExplosion", new Vector2(10, 20), new Vector2(150), new Point(7, 2)) { isBackward = true, loop = true };
                backward.Update(0.1f);
                backward.Update(0.1f);
                // Played backward from (0, 0), the sheet wraps to (6, 1) and then (5, 1).
                Assert.Equal(new Point(5, 1), backward.CurrentFrame);
                backward.loop = false;
                backward.CurrentFrame = Point.Zero;
                backward.Update(0.1f);
                Assert.True(backward.isFinished);
                // Without looping, stepping backward past (0, 0) finishes the sheet and leaves it
                // on (0, 0).
                Assert.Equal(Point.Zero, backward.CurrentFrame);

                // Animations with no owner leave the sheet where it is.
                var animations = new Animations();
                animations.Add("spin", backward, 1, true);
                Assert.True(animations.SetCurrent("spin"));
                animations.Update(0.1f);
                Assert.Equal(new Vector2(10, 20), backward.Position);
            });
        }

        [Fact]
        public void FlockingSteersToTheNeighboursCentreAndStopsOnItOrOnTheTarget()
        {
            var obj = new Probe("claw") { Position = new Vector2(100, 0) };
            var neighbors = new List<GameObject> { new Probe("claw") { Position = new Vector2(-50, 0) }, new Probe("claw") { Position = new Vector2(50, 0) } };

            // The neighbours' centre is the origin, so from (100, 0) cohesion of 2 points left:
            // (-2, 0).
            Assert.Equal(new Vector2(-2, 0), Flock.Cohesion(obj, neighbors, 2));
            obj.Position = Vector2.Zero;
            // On the centre itself, cohesion returns zero.
            Assert.Equal(Vector2.Zero, Flock.Cohesion(obj, neighbors, 2));
            // With the object at the origin and the target probe's position left unset, Target is
            // expected to return zero.
            Assert.Equal(Vector2.Zero, Flock.Target(obj, new Probe("player"), 0, 2));
        }
    }
}
