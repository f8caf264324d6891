/*
 * Base class for the game's objects. It adds movement fields, state-name constants and overridable
 * hooks to GameObject.
 */
namespace Objects
{
    using Engine;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;
    
    public class MetallicVoidObject : GameObject
    {
        #region Constants

        protected const float FRICTION = 0.93f;
        /// <summary>
        /// State names passed to GoToState; Level.PlayerDied uses the same "immune" string.
        /// </summary>
        protected const string EXPLODING = "exploding";
        protected const string ACTIVE = "active";
        protected const string IMMUNE = "immune";
        protected const string INTRO = "intro";
        protected const string SEARCHING = "searching";
        protected const string DEAD = "dead";
        protected const string PLAYERDIED = "playerdied";

        #endregion

        #region Fields

        protected float Speed;
        protected Vector2 DestPosition;
        public Vector2 StartPosition;
        public Vector2 MoveDirection;

        #endregion

        #region Methods

        public virtual bool TakeHit(int damage, bool playerKill = false)
        {
            // By default any hit is accepted and reported as true.
            return true;
        }

        public virtual void Load() { }

        public virtual void FindTarget() { }

        public virtual void Activate() { }

        /// <summary>
        /// Returns false as soon as an active object is found, and true once the last index is
        /// checked with all inactive. For example, [inactive, inactive] returns true at i = 1,
        /// while an empty list skips the loop and returns false.
        /// </summary>
        public static bool AreAllObjectsInactive(IList<MetallicVoidObject> list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].IsActive)
                    return false;

                if (i >= list.Count - 1)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
