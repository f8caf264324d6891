using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// Objects are grouped into lists keyed by their lowercased ObjType. Add and Remove only queue
    /// changes, and UpdateLists applies them, so the lists are never changed while Update or Draw
    /// is looping over them.
    /// </summary>
    public class World
    {
        /// <summary>
        /// Pending changes. An object is not visible to any lookup until UpdateLists has moved it
        /// into GObjs.
        /// </summary>
        internal List<GameObject> ObjsToAdd;
        internal List<GameObject> ObjsToRemove;
        /// <summary>
        /// Keys are always lowercase, and a key is dropped as soon as its list becomes empty.
        /// </summary>
        internal Dictionary<string, List<GameObject>> GObjs;

        public bool IsActive = true;

        /// <summary>
        /// Constructor for the world class
        /// </summary>
        public World()
        {
            // Set the objects to add/remove arrays
            this.ObjsToAdd = new List<GameObject>();
            this.ObjsToRemove = new List<GameObject>();

            // Set the game objects dictionary
            this.GObjs = new Dictionary<string, List<GameObject>>();
        }


        /// <summary>
        /// Called when the world is first switched too, or the game first starts
        /// </summary>
        public virtual void Begin()
        {
        }

        /// <summary>
        /// Called when the world ends, or is switched Cleanup up time here
        /// </summary>
        public virtual void End()
        {
        }

        /// <summary>
        /// Game specific update loop.
        /// </summary>
        public virtual void Update()
        {
            // Inactive objects stay in their lists but are neither updated nor drawn.
            foreach (GameObject obj in GObjs.Values.SelectMany(objs => objs.Where(o => o.IsActive)))
            {
                obj.Update(DE.DeltaTime);
            }
        }

        /// <summary>
        /// Game specific Draw loop.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            foreach (GameObject obj in GObjs.Values.SelectMany(objs => objs.Where(o => o.IsActive)))
            {
                obj.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Add a GameObject to the world.
        /// </summary>
        /// <param name="gObj">GameObject to add.</param>
        /// <returns>Added GameObject for quick chaining</returns>
        public GameObject Add<TGameObj>(TGameObj gObj) where TGameObj : GameObject
        {
            if (gObj == null)
                throw new ArgumentNullException("gObj");

            // Queuing the same object twice is ignored. Null is rejected.
            if (!ObjsToAdd.Contains(gObj))
                ObjsToAdd.Add(gObj);

            return gObj;
        }

        /// <summary>
        /// Add a List of gameObjects to the world.
        /// </summary>
        /// <param name="gObjs">GameObjects to add.</param>
        public void AddList<TGameObj>(List<TGameObj> gObjs) where TGameObj : GameObject
        {
            // Unlike Add, this does no null or duplicate check before queuing.
            foreach (TGameObj gObj in gObjs)
            {
                ObjsToAdd.Add(gObj);
            }
        }

        /// <summary>
        /// Remove a GameObject to the world.
        /// </summary>
        /// <param name="gObj">GameObject to remove.</param>
        /// <returns>Removed GameObject for quick chaining.</returns>
        public GameObject Remove<TGameObj>(TGameObj gObj) where TGameObj : GameObject
        {
            if (gObj == null)
                throw new ArgumentNullException("gObj");

            if (!ObjsToRemove.Contains(gObj))
                ObjsToRemove.Add(gObj);

            return gObj;
        }

        /// <summary>
        /// Removes all objects of type from world.
        /// </summary>
        public void RemoveList<TGameObj>() where TGameObj : GameObject
        {
            // Matches by runtime type across every type list, not by the ObjType key.
            foreach (GameObject obj in GObjs.Values.SelectMany(objs => objs.Where(o => o is TGameObj)))
            {
                ObjsToRemove.Add(obj);
            }
        }

        /// <summary>
        /// Remove a List of gameObjects to the world.
        /// </summary>
        /// <param name="gObjs">GameObjects to remove.</param>
        public void RemoveList<TGameObj>(List<TGameObj> gObjs) where TGameObj : GameObject
        {
            foreach (TGameObj gObj in gObjs)
            {
                ObjsToRemove.Add(gObj);
            }
        }

        /// <summary>
        /// Returns all active GameObjects in the world
        /// </summary>
        /// <returns>List of all active GameObjects</returns>
        public List<GameObject> GetAllActiveObjects()
        {
            List<GameObject> objs = new List<GameObject>();
            // Builds a new list, so callers may change it without affecting the world.
            foreach (string objType in GObjs.Keys)
            {
                objs.AddRange(GObjs[objType].Where(o => o.IsActive));
            }

            return objs;
        }

        /// <summary>
        /// Finds and returns all the GameObjects of the given type
        /// </summary>
        /// <param name="type">Object Type</param>
        /// <returns></returns>
        public List<GameObject> GetAllObjectsOfType(string type)
        {
            // Returns the world's own list, not a copy. An unknown type gets a fresh empty list
            // instead.
            string objType = type.ToLower();
            if (GObjs.ContainsKey(objType))
                return GObjs[objType];

            return new List<GameObject>();
        }

        /// <summary>
        /// Collides all active GameObjects of give type against a rectangle, returning the first(or null if none found)
        /// </summary>
        /// <param name="type">Object Type</param>
        /// <param name="rect">Collision Rectangle</param>
        /// <returns></returns>
        public GameObject CollideRect(string type, Rectangle rect)
        {
            string objType = type.ToLower();
            if (GObjs.ContainsKey(objType))
            {
                List<GameObject> objs = GObjs[objType];
                // Only objects whose Position lies inside the camera view can collide. The camera
                // offset is truncated to whole pixels.
                Rectangle bounds = new Rectangle((int)DE.Camera.X, (int)DE.Camera.Y, DE.Camera.Width, DE.Camera.Height);
                // Returns the first hit in list order, or null if nothing intersects.
                return objs.Where(o => o.Visible && o.IsActive && !o.IsInvulnerable && Collision.Contains(bounds, o.Position)).FirstOrDefault(o => Collision.Intersects(rect, o.BoundingBox));
            }

            return null;
        }

        /// <summary>
        /// Collides all active GameObjects of give type array against a rectangle, returning the first(or null if none found)
        /// </summary>
        /// <param name="types">Object Types</param>
        /// <param name="rect">Collision Rectangle</param>
        /// <returns></returns>
        public List<GameObject> CollideRectList(string[] types, Rectangle rect)
        {
            List<GameObject> collided = new List<GameObject>();
            Rectangle bounds = new Rectangle((int)DE.Camera.X, (int)DE.Camera.Y, DE.Camera.Width, DE.Camera.Height);

            foreach (string type in types)
            {
                string objType = type.ToLower();

                if (GObjs.ContainsKey(objType))
                {
                    var objs = GObjs[objType];
                    // A listed type with no hit adds a null entry, and a type with no list adds
                    // nothing. The result therefore does not line up index for index with types.
                    collided.Add(objs.Where(o => o.Visible && o.IsActive && !o.IsInvulnerable && Collision.Contains(bounds, o.Position)).FirstOrDefault(o => Collision.Intersects(rect, o.BoundingBox)));
                }
            }
            return collided;
        }

        /// <summary>
        /// Collides Pixel based.
        /// </summary>
        /// <param name="objA"></param>
        /// <param name="objB"></param>
        /// <returns></returns>
        public bool CollidePixel(GameObject objA, GameObject objB)
        {
            // Both objects need a Graphic with ColorData.
            return Collision.IsPixelCollision(objA.Transform, objA.CollisionRect, objA.Graphic.ColorData, objB.Transform, objB.CollisionRect, objB.Graphic.ColorData);
        }

        // Adds/Removes objects from the HashSets.
        internal void UpdateLists()
        {
            // Work on snapshots, because the loops below remove entries from ObjsToAdd and
            // ObjsToRemove. Removals run before additions.
            List<GameObject> rem = new List<GameObject>(ObjsToRemove), add = new List<GameObject>(ObjsToAdd);

            // Remove objects in the remove list.
            if (rem.Count > 0)
            {
                // An object that was only queued (World still null) is just dropped from both
                // queues. An object in this world leaves its type list first. Removed() then runs
                // while World still points here, and only after that is World cleared.
                foreach (GameObject obj in rem)
                {
                    // Confirm not already removing the object.
                    if (obj.World == null && ObjsToAdd.IndexOf(obj) >= 0)
                    {
                        ObjsToAdd.Remove(obj);
                        ObjsToRemove.Remove(obj);
                    }
                    else if (obj.World == this)
                    {
                        // Remove the object from the type list.
                        if (!string.IsNullOrWhiteSpace(obj.ObjType))
                        RemoveObj(obj);

                        // Notify the object and all of its components.
                        obj.Removed();

                        // Remove the object from the Game object list.
                        obj.World = null;

                        // Remove from the remove list.
                        ObjsToRemove.Remove(obj);
                    }
                }
                // Clear the remove array.
                rem.Clear();
            }

            // Add objects in the add list.
            if (add.Count > 0)
            {
                // Only objects with no World are added. An object with a blank ObjType still gets
                // World set and Added() called, but it joins no type list, so Update and Draw
                // never reach it.
                foreach (GameObject obj in add)
                {
                    // Make sure object is not already added, nor taken off the queue above.
                    if (obj.World == null && ObjsToAdd.Contains(obj))
                    {
                        // Add the Object to the Type list.
                        if (!string.IsNullOrWhiteSpace(obj.ObjType))
                        AddObj(obj);

                        // Add the object to the game object list.
                        obj.World = this;

                        // Notify the object and all of its components.
                        obj.Added();

                        // Remove the object from the add list.
                        ObjsToAdd.Remove(obj);
                    }
                }
                // Clear the list.
                add.Clear();
            }
        }

        // Adds a GameObject to its type list.
        internal void AddObj(GameObject obj)
        {
            // Lowercasing makes "Enemy" and "enemy" share one list.
            string objType = obj.ObjType.ToLower();
            if (GObjs.ContainsKey(objType))
            {
                GObjs[objType].Add(obj);
            }
            else
            {
                GObjs.Add(objType, new List<GameObject>() { obj });
            }
        }

        // Removes a GameObject from its type list.
        internal void RemoveObj(GameObject obj)
        {
            string objType = obj.ObjType.ToLower();
            if (!GObjs.ContainsKey(objType))
                return;

            if (!GObjs[objType].Contains(obj))
                return;

            GObjs[objType].Remove(obj);
            // Dropping the empty key means later lookups of this type get a new empty list.
            if (GObjs[objType].Any() == false)
                GObjs.Remove(objType);
        }
    }
}
