/*
 * Draws a filled background rectangle with a line of text on top of it. The background is a white
 * texture from the engine library tinted with the background colour and stretched over the box.
 * The text is placed at the box's top-left corner. Every constructor sets the box, text and colour
 * before calling Load, because Load reads the background colour and fetches the texture that Draw
 * needs.
 */
using GartemexUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utils
{
    public class TextBox
    {
        private Text text;
        private Rectangle box;
        private Color backColor;
        private Texture2D whiteTexture;
        private int alpha, red, green, blue, fadeIncrement;

        /// <summary>
        /// Reads and writes the string held by the wrapped Text object, so it changes what Draw
        /// renders without rebuilding the box.
        /// </summary>
        public string Text
        {
            get
            {
                return text.text;
            }
            set
            {
                text.text = value;
            }
        }

        public Rectangle Box
        {
            get
            {
                return box;
            }
        }

        // Box defaults to (0,0,0,0)
        // No Text
        // Standard font
        public TextBox()
        {
            box = new Rectangle();
            text = new Text("text", Vector2.Zero, "Arial20", "", Color.White);
            backColor = Color.White;
            Load();
        }

        // No Text
        public TextBox(Rectangle boxIn, string fontName, Color fontColor, Color backgroundColor)
        {
            box = boxIn;
            // The text starts empty and is anchored at the box's top-left corner, for example
            // (40,20) for a box at x=40, y=20.
            text = new Text("text", new Vector2(box.X, box.Y), fontName, "", fontColor);
            backColor = backgroundColor;
            Load();
        }

        public TextBox(int x, int y, int width, int height, string fontName, Color fontColor, Color backgroundColor)
        {
            box = new Rectangle(x, y, width, height);
            text = new Text("text", new Vector2(box.X, box.Y), fontName, "", fontColor);
            backColor = backgroundColor;
            Load();
        }

        /// <summary>
        /// This overload passes the alignment to Text along with 1f and 0f; the other constructors
        /// leave those settings to Text's shorter constructor.
        /// </summary>
        public TextBox(int x, int y, int width, int height, string fontName, Color fontColor, Color backgroundColor, Text.Alignment textAlignment)
        {
            box = new Rectangle(x, y, width, height);
            text = new Text("text", new Vector2(box.X, box.Y), fontName, "", fontColor, textAlignment, 1f, 0f);
            backColor = backgroundColor;
            Load();
        }

        public void AlignText(Text.Alignment textAlignment)
        {
            text.AlignText(textAlignment);
        }

        /// <summary>
        /// This must run after backColor is assigned, because it copies that colour's channels into
        /// the integer fields.
        /// </summary>
        void Load()
        {
            whiteTexture = Engine.Library.GetTexture("WhiteScreen");
            red = backColor.R;
            green = backColor.G;
            blue = backColor.B;
            alpha = backColor.A;
            fadeIncrement = 2;
        }
        public void Update(GameTime gameTime)
        {
        }
        /// <summary>
        /// The background is drawn first so that the text drawn after it appears on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(whiteTexture, box, backColor);
            text.Draw(spriteBatch);
        }

    }
}
