/*
 * A Text that, once added to the world, drifts in one fixed direction while fading to transparent
 * black over one second. It removes itself from the world when the fade completes. Added enters
 * the "active" state that Text.Load registered, so this class's Active override runs and the base
 * alignment logic does not.
 */
using Engine;
using Microsoft.Xna.Framework;

namespace Utils
{
    public class FloatingText : Text
    {
        /// <summary>
        /// Fixed at construction; the first constructor uses Up.
        /// </summary>
        private readonly Directions _direction;

        private Vector2 _moveDirection = Vector2.Zero;

        public FloatingText(string type, Vector2 positionIn, string fontNameIn, string textIn, Color colorIn)
            : base(type, positionIn, fontNameIn, textIn, colorIn)
        {
            // MoveSpeed multiplies the unit direction in Active. With 75 and a deltaTime of 0.02,
            // the text moves 1.5 per call.
            MoveSpeed = 75f;
            Scale = 1f;
            _direction = Directions.Up;
        }

        public FloatingText(string type, Vector2 positionIn, string fontNameIn, string textIn, Color colorIn, Directions moveDirection)
            : base(type, positionIn, fontNameIn, textIn, colorIn)
        {
            MoveSpeed = 75f;
            Scale = 1f;
            _direction = moveDirection;
        }

        public override void Added()
        {
            IsActive = true;
            GoToState("active");
            
            // The onComplete lambda removes this object, so the one-second fade also sets its
            // lifetime.
            this.FadeColorForObject("Color", new Color(Color.Black, 0), 1f, 0f, () => World.Remove(this));
        }

        // Allows the user to adjust the text and draw it wherever with whichever Color
        public override void Active(float deltaTime)
        {
            // Rebuilds a unit vector every run from _direction. Up is negative Y because screen Y
            // grows downward.
            switch (_direction)
            {
                case Directions.Up:
                    _moveDirection.Y = -1;
                    _moveDirection.X = 0;
                    break;
                case Directions.Down:
                    _moveDirection.Y = 1;
                    _moveDirection.X = 0;
                    break;
                case Directions.Left:
                    _moveDirection.Y = 0;
                    _moveDirection.X = -1;
                    break;
                case Directions.Right:
                    _moveDirection.Y = 0;
                    _moveDirection.X = 1;
                    break;
            }

            Position += _moveDirection * MoveSpeed * deltaTime;
        }
    }
}
