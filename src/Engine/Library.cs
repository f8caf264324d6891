/*
 * Caches textures and fonts by bare name, loaded through the ContentManager given to Initialize
 * from folder plus name. Initialize must run before any Load call, because _content starts out
 * null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Engine
{
    /// <summary>
    /// Images and fonts by name. Clearing the lists forgets the names only; the ContentManager keeps
    /// the textures that sprites already hold.
    /// </summary>
    public static class Library
    {
        private static ContentManager _content;
        private static readonly Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();
        private static readonly Dictionary<string, SpriteFont> Fonts = new Dictionary<string, SpriteFont>();

        public static void Initialize(ContentManager content)
        {
            _content = content;
        }

        public static void LoadImages(string folder, params string[] names)
        {
            foreach (string name in names)
            {
                // A name that is already present is skipped, so loading the same list twice loads
                // each asset once. Across folders, the first folder loaded under a name keeps that
                // name.
                if (!Textures.ContainsKey(name))
                    Textures.Add(name, _content.Load<Texture2D>(folder + name));
            }
        }

        public static void LoadFonts(string folder, params string[] names)
        {
            foreach (string name in names)
            {
                if (!Fonts.ContainsKey(name))
                    Fonts.Add(name, _content.Load<SpriteFont>(folder + name));
            }
        }

        /// <summary>
        /// A name that is unknown, or was dropped by ClearLists, gives null rather than throwing.
        /// </summary>
        public static Texture2D GetTexture(string name)
        {
            Texture2D texture;
            return Textures.TryGetValue(name, out texture) ? texture : null;
        }

        public static SpriteFont GetFont(string name)
        {
            SpriteFont font;
            return Fonts.TryGetValue(name, out font) ? font : null;
        }

        public static void ClearLists()
        {
            Textures.Clear();
            Fonts.Clear();
        }
    }
}
