/*
 * A GameObject that draws a string in a library font at Position, with rotation, scale and colour,
 * pivoting on Origin. Both constructors call Load, which fetches the font (throwing if it is
 * absent) and registers an "active" state that runs Active. Active recomputes Origin from Align on
 * every run, so the pivot follows later changes to text. AlignText sets Origin once for a given
 * alignment without changing Align, so the next Active run replaces it.
 */
#region Using Statements

using System;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Utils
{
    public class Text : GameObject
    {
        #region Fields
        private readonly string _fontName;
        protected SpriteFont font;
        public String text;
        protected Vector2 Origin;
        protected float Rotation;
        public Color Color;

        public enum Alignment
        {
            CENTER,
            LEFT,
            RIGHT,
            TOP,
            BOTTOM
        }

        protected Alignment Align;
        #endregion

        #region Properties
        // Getter for font
        public SpriteFont Font
        {
            get { return font; }
            private set { font = value; }
        }

        public float Scale { get; set; }

        #endregion

        #region Methods

        public Text(string type, Vector2 positionIn, string fontNameIn, string textIn, Color colorIn)
        {
            ObjType = type;
            Position = positionIn;
            _fontName = fontNameIn;
            Color = colorIn;
            text = textIn;

            // Align keeps its default, CENTER (the enum's first member), so once Active runs
            // Origin becomes the text's centre.
            Origin = Vector2.Zero;
            Scale = 1f;
            Rotation = 0f;
            Load();
        }

        // Constructor with arguments
        public Text(string type, Vector2 positionIn, string fontNameIn, string textIn, Color colorIn, Alignment align, float scaleIn = 1f,
            float rotationIn = 0f)
            : base()
        {
            ObjType = type;
            Position = positionIn;
            _fontName = fontNameIn;
            Color = colorIn;
            text = textIn;
            Scale = scaleIn;
            Rotation = rotationIn;
            // Load must come before the switch because MeasureString needs font.
            Load();
            Align = align;
            switch (Align)
            {
                case Alignment.CENTER:
                    // Example: text measuring 120x24 gets origin (60, 12), so Position marks its
                    // centre.
                    Origin = font.MeasureString(text) * 0.5f;
                    break;
                case Alignment.TOP:
                // TOP and LEFT both pivot on the top-left corner.
                case Alignment.LEFT:
                    Origin = new Vector2(0, 0);
                    break;
                case Alignment.RIGHT:
                    // Pivots on the top-right corner, so the text ends at Position.
                    Origin = new Vector2(font.MeasureString(text).X, 0);
                    break;
                case Alignment.BOTTOM:
                    // Pivots on the bottom-left corner, so the text sits above Position.
                    Origin = new Vector2(0, font.MeasureString(text).Y);
                    break;
            }
        }

        // Loads the font in
        public virtual void Load()
        {
            Font = Library.GetFont(_fontName);
            if (Font == null)
            {
                // A missing font fails construction at once rather than at the first draw.
                throw new Exception("The font '" + _fontName + "' doesn't exist in the library");
            }

            // The callback is the virtual Active, so a subclass override runs in its place.
            AddState("active", new State(Active, null, null));
        }

        public void AlignText(Alignment textAlignment)
        {
            switch (textAlignment)
            {
                case Alignment.CENTER:
                    Origin = font.MeasureString(text) * 0.5f;
                    break;
                case Alignment.TOP:
                case Alignment.LEFT:
                    Origin = new Vector2(0, 0);
                    break;
                case Alignment.RIGHT:
                    Origin = new Vector2(font.MeasureString(text).X, 0);
                    break;
                case Alignment.BOTTOM:
                    Origin = new Vector2(0, font.MeasureString(text).Y);
                    break;
            }
        }

        /// Allows the user to adjust the text and draw it wherever with whichever Color
        public virtual void Active(float deltaTime)
        {
            switch (Align)
            {
                case Alignment.CENTER:
                    Origin = font.MeasureString(text) * 0.5f;
                    break;
                case Alignment.TOP:
				case Alignment.LEFT:
					Origin = new Vector2(0, 0);
					break;
				case Alignment.RIGHT:
					Origin = new Vector2(font.MeasureString(text).X, 0);
					break;
				case Alignment.BOTTOM:
					Origin = new Vector2(0, font.MeasureString(text).Y);
					break;
            }
        }

        // Draws the text
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Layer depth 0.01 only matters when the SpriteBatch sorts by depth.
            spriteBatch.DrawString(font, text, Position, Color, Rotation, Origin, Scale, SpriteEffects.None, 0.01f);
        }
        #endregion
    }
}
