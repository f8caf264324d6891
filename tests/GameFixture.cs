using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Engine;
using Levels;
using Metallic_Void.Worlds;
using MvUtils;
using Metallic_Void;
using Microsoft.Xna.Framework;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("MetallicVoid.Tests.ByName", "MetallicVoid.Tests")]

namespace MetallicVoid.Tests
{
    /// <summary>
    /// The game as the program runs it, on its own thread, with test work run between its frames
    /// and Speed updates a frame.
    /// </summary>
    public class TestGame : Metallic_Void.MetallicVoid
    {
        public readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        public int Speed = 1;
        public double Seconds;
        public bool ExitRequested;
        public bool KeepRunning = true;
        public Action AfterUpdate;

        protected override void Update(GameTime gameTime)
        {
            Action work;
            while (Work.TryTake(out work)) work();
            for (int i = 0; i < Speed; i++)
            {
                base.Update(gameTime);
                if (!IsPaused) Seconds += gameTime.ElapsedGameTime.TotalSeconds;
                AfterUpdate?.Invoke();
            }
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            ExitRequested = true;
            args.Cancel = KeepRunning;
            base.OnExiting(sender, args);
        }
    }

    /// <summary>
    /// One game for every test: MonoGame lets only the thread that made the first GraphicsDevice
    /// touch graphics.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public TestGame Game;
        private readonly Thread _thread;
        private Exception _crash;

        public GameFixture()
        {
            var started = new ManualResetEventSlim();
            _thread = new Thread(() =>
            {
                try
                {
                    Game = new TestGame();
                    started.Set();
                    Game.Run();
                }
                catch (Exception e)
                {
                    _crash = e;
                    started.Set();
                }
            });
            _thread.Start();
            started.Wait();
            WaitUntil(() => DE.World is Worlds.TitleMenu, 30);
        }

        /// <summary>
        /// Runs func on the game's thread between two frames and gives its result.
        /// </summary>
        public T Run<T>(Func<T> func)
        {
            if (Thread.CurrentThread == _thread) return func();
            var result = new TaskCompletionSource<T>();
            Game.Work.Add(() =>
            {
                try { result.SetResult(func()); }
                catch (Exception e) { result.SetException(e); }
            });
            while (!result.Task.Wait(50))
            {
                if (!_thread.IsAlive) throw new Exception("The game stopped", _crash);
            }
            return result.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action)
        {
            Run(() => { action(); return true; });
        }

        public void WaitUntil(Func<bool> condition, double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("Condition not met in " + seconds + " s");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits until condition holds, checked on the game's thread after each update, and gives
        /// the game time of the update at which it first did.
        /// </summary>
        public double SecondsWhen(Func<bool> condition, double seconds)
        {
            double at = -1;
            Run(() => Game.AfterUpdate = () => { if (at < 0 && condition()) at = Game.Seconds; });
            try { WaitUntil(() => at >= 0, seconds); }
            finally { Run(() => Game.AfterUpdate = null); }
            return at;
        }

        public bool IsRunning
        {
            get { return _thread.IsAlive; }
        }

        public int Speed
        {
            set { Run(() => Game.Speed = value); }
        }

        /// <summary>
        /// Input as a player gives it, on the X display the game's window is on.
        /// </summary>
        public void Input(string args)
        {
            using (var xdotool = Process.Start("xdotool", args)) xdotool.WaitForExit();
        }

        public void Press(string key)
        {
            Input("keydown " + key);
            Thread.Sleep(150);
            Input("keyup " + key);
        }

        /// <summary>
        /// A wheel step follows the move: under Xvfb, SDL reads the pointer's place anew only after
        /// a button event.
        /// </summary>
        public void Move(int x, int y)
        {
            Input("mousemove " + x + " " + y + " click 4");
        }

        public void Click(int x, int y)
        {
            Move(x, y);
            Input("mousedown 1");
            Thread.Sleep(150);
            Input("mouseup 1");
        }

        /// <summary>
        /// Waits for this many seconds of game time.
        /// </summary>
        public void Wait(double seconds)
        {
            double end = Run(() => Game.Seconds) + seconds;
            WaitUntil(() => Game.Seconds >= end, 10 + seconds);
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Opens a new world as a new game would: the timers and tweens of the world left
        /// mid-play go with it.
        /// </summary>
        public T Show<T>(Func<T> world) where T : World
        {
            var blank = new World();
            Run(() =>
            {
                DE.TimerManager = new TimerManager();
                DE.GameTweener = new Glide.Tweener();
                DE.World = blank;
            });
            WaitUntil(() => DE.World == blank, 5);
            Run(() => DE.World = world());
            WaitUntil(() => DE.World is T, 5);
            return Run(() => (T)DE.World);
        }

        /// <summary>
        /// Builds a level as the level select does once its fade ends; the level starts after wave.
        /// </summary>
        public Level StartLevel(uint number, uint wave)
        {
            Show(() => new LevelSelect());
            Run(() =>
            {
                typeof(LevelSelect).GetMethod("OnFadeOut", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(DE.World, new object[] { number });
                GameStats.CurrentWave = wave;
            });
            WaitUntil(() => DE.World is Level, 5);
            return Run(() => (Level)DE.World);
        }

        public void Dispose()
        {
            if (_thread.IsAlive)
            {
                Run(() => { Game.KeepRunning = false; Game.Exit(); });
                _thread.Join(10000);
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Runs a class's tests in the order of their names, so the jobs follow each other as a player
    /// meets them.
    /// </summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
