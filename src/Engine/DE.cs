/*
 * Static hub holding the engine's shared services and settings: camera, console, tweener, timers,
 * sound system, random source, delta time and world transform. Initialize must run once before use
 * and builds them in order. Camera is read there but not created, so it has to be assigned
 * beforehand. World changes are deferred: the setter only queues the new world, and the game loop
 * swaps it in.
 */
using System;
using Engine.Audio;
using FMOD;
using Glide;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Engine
{
    public static class DE
    {
        public static int BaseScreenWidth { get; set; }
        public static int BaseScreenHeight { get; set; }
        public static Camera Camera;
        public static DebugConsole DebugConsole;
        public static Tweener GameTweener;
        public static float DeltaTime;
        public static Matrix WorldTransform;
        public static Vector2 WorldCenter;
        public static Random Random;
        public static TimerManager TimerManager;
        public static SoundSystem SoundSystem;

        private static Game _deGame;

        /// <summary>
        /// Queued world waiting for DEGame.CheckWorld to end the old world and begin this one.
        /// </summary>
        internal static World _nextWorld;
        internal static World _world;

        public static World World
        {
            get { return _world; }
            set
            {
                // Assigning the current world again queues nothing.
                if (value != _world)
                {
                    _nextWorld = value;
                }
            }
        }

        public static void Initialize(Game game, GraphicsDevice gDevice, ContentManager content)
        {
            _deGame = game;

            // Seeded from a fresh GUID's hash, so each run gets a different sequence.
            Random = new Random(Guid.NewGuid().GetHashCode());
            Library.Initialize(content);
            GameTweener = new Tweener();
            TimerManager = new TimerManager();
            SoundSystem = new SoundSystem();
            SoundSystem.Init(100, INITFLAGS.NORMAL);

            World = new World();

            WorldCenter = new Vector2(Camera.Width*0.5f, Camera.Height*0.5f);

            // Rotating by 0 around WorldCenter makes this product the identity matrix.
            WorldTransform = Matrix.CreateTranslation(new Vector3(-(WorldCenter), 0.0f)) *
                             Matrix.CreateRotationZ(0*3.14f) *
                             Matrix.CreateTranslation(new Vector3(WorldCenter, 0.0f));

            DebugConsole = new DebugConsole(_deGame);
        }

        public static bool IsMouseVisible
        {
            get
            {
                return _deGame.IsMouseVisible;
            }
            set
            {
                _deGame.IsMouseVisible = value;
            }
        }

        public static void Log(string msg, float ttl = 2)
        {
        }

        public static void Log(string msg, float ttl = 2, params object[] args)
        {
        }
    }
}
