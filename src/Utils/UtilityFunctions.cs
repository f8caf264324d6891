/*
 * Shared helpers for random numbers, list shuffling, range mapping and vector math. Random numbers
 * come from one generator per thread, created on first use. The static constructor wires the
 * Choose helper to that per-thread generator.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Utils
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// thread-static "singleton"
        /// </summary>
        [ThreadStatic]
        static Random LocalRandom;

        public static Random ThreadSafeRandom
        {

            // A [ThreadStatic] field's initializer would run on only one thread, so each thread
            // creates its generator lazily here. Mixing in the thread id gives threads that start
            // in the same tick different seeds.
            get { return LocalRandom ?? (LocalRandom = new Random(Environment.TickCount * 31 + System.Threading.Thread.CurrentThread.ManagedThreadId)); }

        }

        static UtilityFunctions()
        {
            // The lambda reads ThreadSafeRandom each time it runs, so it draws from the calling
            // thread's generator.
            Choose = new GartemexUtils.Choose(()=> ThreadSafeRandom.NextDouble());
        }
        public static GartemexUtils.Choose Choose { get; private set; }

        /// <summary>
        /// Fisher–Yates shuffle: each slot from the end is swapped with a random index in [0, n].
        /// Lists of zero or one item are left unchanged.
        /// </summary>
        public static void ShuffleList<T>(System.Collections.Generic.IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = ThreadSafeRandom.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// An empty list returns true.
        /// </summary>
        public static bool AreAllObjectsNull(List<Engine.GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Linear mapping from one range to another, e.g. 5 in [0,10] to [0,100] gives 0 + 5/10·100
        /// = 50. If max equals min, the float division gives infinity or NaN rather than throwing.
        /// </summary>
        public static float Scale(float value, float min, float max, float min2, float max2)
        {
            return min2 + (value - min) / (max - min) * (max2 - min2);
        }

        public static bool IsInfinity(Vector2 point)
        {
            return (double.IsInfinity(point.X) || double.IsInfinity(point.Y));
        }

        public static double AngleBetweenTwoVectors(Vector2 vect1, Vector2 vect2)
        {
            // Angle of the direction from vect1 to vect2, measured from +Y and negated: a target
            // at (1,0) from the origin gives -π/2, and one at (0,1) gives 0.
            return -Math.Atan2((vect2.X - vect1.X), (vect2.Y - vect1.Y));
        }

        /// <summary>
        /// Vector2 is a struct passed by value, so the caller's vector is untouched and a
        /// normalized copy is returned.
        /// </summary>
        public static Vector2 NormalizeVector(this Vector2 vector)
        {
            vector.Normalize();
            return vector;
        }
    }
}
