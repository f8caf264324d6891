/*
 * Base for world entities that runs one named state per frame and keeps its sprite and collision
 * data in step with its position. Subclasses register states with AddState and select one with
 * GoToState. Update then runs that state and, for a visible Graphic, rebuilds Transform,
 * CollisionRect and BoundingBox from the camera scale. Size, center and bounding-box members read
 * Graphic, so it must be set first.
 */
using System;
using System.Collections.Generic;
using Glide;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Engine {
    public abstract class GameObject : IGameObject {
        public World World { get; internal set; }

        public bool IsInvulnerable { get; set; }

        /// <summary>
        /// Hiding an object also makes it invulnerable, and showing it makes it vulnerable again,
        /// overwriting any IsInvulnerable value set earlier.
        /// </summary>
        public bool Visible {
            get {
                return _visible;
            }
            set {
                _visible = value;
                IsInvulnerable = !_visible;
            }
        }

        public virtual float Width {
            get { return Graphic.FrameSize.X; }
        }
        public virtual float Height {
            get { return Graphic.FrameSize.Y; }
        }
        public virtual Vector2 Center {
            get { return Graphic.Origin; }
        }

        /// <summary>
        /// Edges treat X and Y as the top-left corner and ignore the sprite origin and camera scale
        /// that CollisionRect applies.
        /// </summary>
        public virtual float Left {
            get { return X; }
        }
        public virtual float Right {
            get { return X + Width; }
        }

        public virtual float Top {
            get { return Y; }
        }
        public virtual float Bottom {
            get { return Y + Height; }
        }

        public string ObjType {
            get { return _type; }
            // Without a World the type is only stored. Inside a World the object is removed while
            // _type still holds the old value. It is added back only for a non-null type, so
            // setting null unregisters it.
            set {
                if (World == null) {
                    _type = value;
                    return;
                }

                if (_type != null) {
                    World.RemoveObj(this);
                }

                _type = value;

                if (value != null) {
                    World.AddObj(this);
                }
            }
        }

        public Vector2 Position {
            get {
                return _position;
            }
            set {
                _position = value;
            }
        }

        /// <summary>
        /// Position returns a copy of the struct, so the X and Y setters write the backing field
        /// directly to change one coordinate.
        /// </summary>
        public float X {
            get { return _position.X; }
            set {
                _position.X = value;
            }
        }

        public float Y {
            get { return _position.Y; }
            set {
                _position.Y = value;
            }
        }

        public virtual void ActiveStatusChanged() {}

        public bool IsActive {
            get {
                return _isActive;
            }
            // ActiveStatusChanged runs on every set, even when the value is unchanged.
            set {
                _isActive = value;
                ActiveStatusChanged();
            }
        }

        public virtual void Added() {}
        public virtual void Removed() {}

        public virtual void Destroy() {
            DE.World.Remove(this);
        }

        private bool _isActive;
        private State _currentState;
        private readonly StateManager _stateManager = new StateManager();
        private string _type;
        private bool _visible;
        /// <summary>
        /// Local-space rectangle that Transform maps into BoundingBox; set only by
        /// SetBoundingBoxRect.
        /// </summary>
        private Rectangle _boundingBoxRect;
        private Vector2 _position;

        public Vector2 Velocity;
        public int PointValue;
        public Matrix Transform;
        public BaseSprite Graphic;
        public int Damage;
        public Rectangle BoundingBox;
        public Rectangle CollisionRect;
        public int Health;
        protected Vector3 MatTransVector;
        protected float MoveSpeed;

        public void Update(float deltaTime) {
            // An object with no current state skips the whole update, including sprite and
            // collision sync, until GoToState has picked one.
            if (_currentState == null) {
                return;
            }

            _currentState.Update(deltaTime);

            // The state still runs for hidden or graphic-less objects; only the sprite and
            // collision data stop being refreshed.
            if (Graphic == null || !_visible) {
                return;
            }

            Graphic.Position = Position;

            // Scaled position minus sprite origin, e.g. X 10, ScaleX 2, Origin.X 8 gives 12. Width
            // and height keep their SetBoundingBoxRect values.
            CollisionRect.X = (int)(X * DE.Camera.ScaleX - Graphic.Origin.X);
            CollisionRect.Y = (int)(Y * DE.Camera.ScaleY - Graphic.Origin.Y);

            // XNA multiplies row vectors, so a point is first shifted by MatTransVector, then
            // rotated by the sprite, scaled by the camera and finally moved to the scaled
            // position.
            Transform = Matrix.CreateTranslation(MatTransVector)
                * Matrix.CreateRotationZ(Graphic.Rotation)
                * Matrix.CreateScale(DE.Camera.ScaleX, DE.Camera.ScaleY, 1)
                * Matrix.CreateTranslation(X * DE.Camera.ScaleX,Y * DE.Camera.ScaleY ,0);

            Collision.CalculateBoundingRectangle(_boundingBoxRect, Transform, out BoundingBox); 
        }

        public virtual void Draw(SpriteBatch spriteBatch) {
        }

        public List<string> GetStates() {
            return _stateManager.GetStatesList();
        }

        protected void AddState(string name, State state) {
            _stateManager.AddState(name, state);
        }

        protected void RemoveState(string name) {
            _stateManager.RemoveState(name);
        }

        public void GoToState(string name) {
            _currentState = _stateManager.GoToState(name);
        }

        public string GetCurrentStateName() {
            return _stateManager.GetStateName(_currentState);
        }

        protected void SetBoundingBoxRect() {
            // The box starts at minus the sprite center and spans twice its size. BoundingBox uses
            // the Transform from the last Update.
            _boundingBoxRect = new Rectangle(-(int)Graphic.Center.X, -(int)Graphic.Center.Y, Graphic.Width * 2, Graphic.Height * 2);
            Collision.CalculateBoundingRectangle(_boundingBoxRect, Transform, out BoundingBox);
            CollisionRect = new Rectangle((int)(X * DE.Camera.ScaleX - Graphic.Origin.X),
                                          (int)(Y * DE.Camera.ScaleY - Graphic.Origin.Y), Graphic.Width, Graphic.Height);
        }

        protected void SetBoundingBoxRect(Rectangle rect) {
            _boundingBoxRect = rect;
            Collision.CalculateBoundingRectangle(_boundingBoxRect, Transform, out BoundingBox);
            CollisionRect = new Rectangle((int)(X * DE.Camera.ScaleX - Graphic.Origin.X),
                                          (int)(Y * DE.Camera.ScaleY - Graphic.Origin.Y), Graphic.Width, Graphic.Height);
        }

        /// <summary>
        /// Moves the sprite origin to zero, so rotation and scaling in Update pivot around it.
        /// </summary>
        protected void SetMatTransVector() {
            MatTransVector = new Vector3(-Graphic.Origin, 0);
        }

        protected void SetMatTransVector(Vector3 matTransVector) {
            MatTransVector = matTransVector;
        }

        protected void AddTimer(Timer timer) {
            DE.TimerManager.AddTimer(timer);
        }
        protected void AddTimer(params Timer[] timers) {
            DE.TimerManager.AddTimer(timers);
        }
        protected void ClearTimer(Action callback) {
            DE.TimerManager.ClearTimer(callback);
        }
        protected void SetTimer(float duration, Action callback, bool loop = false) {
            DE.TimerManager.SetTimer(duration, callback, loop);
        }
    }
}
