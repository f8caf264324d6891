using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Helpers
{
    /// <summary>
    /// The keys that steer the ship: W, A, S, D and the arrows.
    /// </summary>
    public static class InputHelper
    {
        public static readonly IEnumerable<Keys> LeftKeys = new[] { Keys.A, Keys.Left };
        public static readonly IEnumerable<Keys> RightKeys = new[] { Keys.D, Keys.Right };
        public static readonly IEnumerable<Keys> UpKeys = new[] { Keys.W, Keys.Up };
        public static readonly IEnumerable<Keys> DownKeys = new[] { Keys.S, Keys.Down };
    }
}
