/*
 * Steering helpers for flocking. Alignment, Cohesion and Separation each turn a neighbour list
 * into either zero or a vector whose length equals weight, so the weights set each rule's relative
 * pull when results are added. Target steers toward or away from a point or object. GetNeighbors
 * builds the list the other rules take. The neighbour rules skip obj if it appears in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Engine;

namespace Utils
{
    public static class Flock
    {
        /// <summary>
        /// Averages the neighbours' velocities, subtracts obj's own velocity, and returns that
        /// direction scaled to weight.
        /// </summary>
        public static Vector2 Alignment(GameObject obj, List<GameObject> neighbors, float weight, float scalar = 8f)
        {
            if (!neighbors.Any())
            {
                return Vector2.Zero;
            }

            var vel = Vector2.Zero;

            foreach (var n in neighbors)
            {
                if (n == obj)
                {
                    continue;
                }

                vel += n.Velocity;
            }

            // The count includes obj if it is in the list.
            vel /= neighbors.Count;
            
            vel = (vel - obj.Velocity) / scalar;

            // Zero means obj already matches the average; normalizing zero would give NaN.
            if (vel == Vector2.Zero)
            {
                return vel;
            }

            vel.Normalize();
            vel *= weight;

            return vel;
        }

        /// <summary>
        /// Steers toward the mean position of the other neighbours.
        /// </summary>
        public static Vector2 Cohesion(GameObject obj, List<GameObject> neighbors, float weight, float scalar = 100f)
        {
            if (!neighbors.Any())
            {
                return Vector2.Zero;
            }

            var center = Vector2.Zero;

            foreach (var n in neighbors)
            {
                if (n == obj)
                {
                    continue;
                }

                center += n.Position;
            }

            // A list holding only obj returns zero before dividing.
            if (neighbors.All(n => n == obj))
            {
                return Vector2.Zero;
            }

            // Example: neighbours at (0,0) and (10,0) and obj at (0,10), not in the list, give
            // centre (5,0) and offset (5,-10). Normalized this is about (0.447,-0.894), which is
            // then multiplied by weight.
            center /= neighbors.Count;
            center = (center - obj.Position) / scalar;

            // An obj already at the centre has nowhere to steer; normalizing zero would give NaN.
            if (center == Vector2.Zero)
            {
                return center;
            }

            center.Normalize();
            center *= weight;

            return center;
        }

        /// <summary>
        /// Sums the vectors pointing from each neighbour closer than minDistance toward obj.
        /// Neighbours at or beyond minDistance are ignored.
        /// </summary>
        public static Vector2 Separation(GameObject obj, List<GameObject> neighbors, float minDistance, float weight)
        {
            if (!neighbors.Any())
            {
                return Vector2.Zero;
            }

            var avoid = Vector2.Zero;

            foreach (var n in neighbors)
            {
                if (n == obj)
                {
                    continue;
                }

                var dist = (n.Position - obj.Position).Length();

                if (dist >= minDistance)
                {
                    continue;
                }

                avoid -= n.Position - obj.Position;
            }

            // Zero when no neighbour is in range or the pushes cancel out.
            if (avoid == Vector2.Zero)
            {
                return avoid;
            }

            avoid.Normalize();
            avoid *= weight;

            return avoid;
        }

        public static Vector2 Target(GameObject obj, Vector2 target, float minDistance, float weight, float scalar = 100f)
        {
            Vector2 targetLocation;

            // Within minDistance of the point the result is zero, so the pull stops once obj is
            // close enough.
            if (Vector2.Distance(target, obj.Position) > minDistance)
            {
                targetLocation = target - obj.Position;
            }
            else
            {
                targetLocation = Vector2.Zero;
            }

            if (targetLocation == Vector2.Zero)
            {
                return targetLocation;
            }

            targetLocation /= scalar;
            targetLocation.Normalize();
            targetLocation *= weight;

            return targetLocation;
        }

        /// <summary>
        /// Unlike the point overload, inside minDistance this one pushes obj away from the target
        /// instead of returning zero.
        /// </summary>
        public static Vector2 Target(GameObject obj, GameObject target, float minDistance, float weight, float scalar = 100f)
        {
            Vector2 targetLocation;

            if (Vector2.Distance(target.Position, obj.Position) > minDistance)
            {
                targetLocation = target.Position - obj.Position;
            }
            else
            {
                // Move away from the target
                targetLocation = obj.Position - target.Position;
            }

            // Sitting exactly on the target leaves no direction; normalizing zero would give NaN.
            if (targetLocation == Vector2.Zero)
            {
                return targetLocation;
            }

            targetLocation /= scalar;
            targetLocation.Normalize();
            targetLocation *= weight;

            return targetLocation;
        }

        public static List<GameObject> GetNeighbors<T>(this GameObject obj, string objectType, float viewDist, float viewAngle)
        {
            var neighbors = new List<GameObject>();

            // Keeps objects with the given type string whose runtime type is exactly T, excluding
            // subclasses, that are active and are not obj.
            var entities = DE.World.GetAllObjectsOfType(objectType).Where(e => e.GetType() == typeof (T) && e != obj && e.IsActive).ToList();

            foreach (var e in entities)
            {
                var dist = (e.Position - obj.Position).Length();
                var angle = UtilityFunctions.AngleBetweenTwoVectors(e.Position, obj.Position);

                // A neighbour must be closer than viewDist, and the magnitude of its
                // AngleBetweenTwoVectors value must be below viewAngle.
                if (dist >= viewDist || Math.Abs(angle) >= viewAngle)
                {
                    continue;
                }

                neighbors.Add(e);
            }

            return neighbors;
        }
    }
}
