/*
 * Bundles a name, a sprite sheet and an optional callback for one animation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Engine
{
    public struct Anim
    {
        public string name;
        public SpriteSheet sheet;
        public Action callback;
    }
}
