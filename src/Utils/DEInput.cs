/*
 * Wraps MonoGame's polled input states so that game code asks simple questions. Update must run
 * each frame before any query. It shifts the current keyboard and pad states into the old ones,
 * and that shift is what the new-press tests compare against. The mouse keeps no old state, so it
 * has no new-press test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Utils
{
    /// <summary>
    /// Keyboard, mouse and game pad, read once a frame by Update. A new press is down this frame
    /// and up the frame before.
    /// </summary>
    public static class DEInput
    {
        private static KeyboardState _keys, _oldKeys;
        private static MouseState _mouse;
        /// <summary>
        /// There is one slot per PlayerIndex; the casts between PlayerIndex and int depend on those
        /// values being 0 to 3.
        /// </summary>
        private static readonly GamePadState[] Pads = new GamePadState[4];
        private static readonly GamePadState[] OldPads = new GamePadState[4];

        public static void Update()
        {
            // The copy comes before the read so the previous frame's state is kept. Calling Update
            // twice in one frame makes old and new equal, which loses that frame's new presses.
            _oldKeys = _keys;
            _keys = Keyboard.GetState();
            _mouse = Mouse.GetState();
            for (int i = 0; i < Pads.Length; i++)
            {
                OldPads[i] = Pads[i];
                Pads[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public static Point MousePosition
        {
            get { return _mouse.Position; }
        }

        public static bool IsNewKeyPress(Keys key)
        {
            return _keys.IsKeyDown(key) && _oldKeys.IsKeyUp(key);
        }

        public static bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return Pads[(int)playerIndex].IsButtonDown(button) && OldPads[(int)playerIndex].IsButtonUp(button);
        }

        public static bool IsKeyDown(Keys key)
        {
            return _keys.IsKeyDown(key);
        }

        public static bool IsKeyUp(Keys key)
        {
            return _keys.IsKeyUp(key);
        }

        /// <summary>
        /// This and the DPad tests read only the first pad, PlayerIndex.One.
        /// </summary>
        public static bool IsButtonDown(Buttons button)
        {
            return Pads[0].IsButtonDown(button);
        }

        public static bool IsLeftMouseDown()
        {
            return _mouse.LeftButton == ButtonState.Pressed;
        }

        public static bool IsDpadLeft()
        {
            return Pads[0].DPad.Left == ButtonState.Pressed;
        }

        public static bool IsDpadRight()
        {
            return Pads[0].DPad.Right == ButtonState.Pressed;
        }

        public static bool IsDpadUp()
        {
            return Pads[0].DPad.Up == ButtonState.Pressed;
        }

        public static bool IsDpadDown()
        {
            return Pads[0].DPad.Down == ButtonState.Pressed;
        }
    }
}
