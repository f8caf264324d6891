/*
 * When IsActive is set, draws a frame-rate counter, white bounding and red collision outlines for
 * visible objects that have a graphic, a memory reading, and timed log lines. Log adds
 * DebugMessage entries that remove themselves from the list through OnDebugMessageRemoved once
 * their lifetime runs out during Update. Fonts are requested in Initialize and fetched in
 * LoadContent, which the base component calls during its own initialization.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Utils
{
	/// <summary>
	/// Shows debug information when activated.
	/// </summary>
	public class DebugConsole : DrawableGameComponent
	{
		#region Member variables

		private const string MemStringFormat = "Total Memory: {0}KB";
		
	    private FrameRateCounter fps;
		private SpriteBatch spriteBatch;
	    /// <summary>
	    /// Detects garbage collections: once its target is collected, IsAlive turns false and
	    /// Update takes a new memory reading.
	    /// </summary>
	    private WeakReference gcReference;
		private long totalMemKB;
        private SpriteFont _debugFont;
        private List<DebugMessage> _debugMessages;
        private SpriteFont _font;

	    public bool IsActive;
		
		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public DebugConsole(Game game)
			: base(game)
		{
		    // IsActive only gates the frame counter and drawing. With Enabled false, the Game's
		    // loop skips this component's Update until Enabled is set.
		    IsActive = false;
            Enabled = false;

            _debugMessages = new List<DebugMessage>();
		}
		#endregion

		#region Initializer

		/// <summary>
		/// Initialize debug console
		/// </summary>
		public override void Initialize()
		{
		    // A reference to null is never alive, so the first Update takes a reading at once.
		    gcReference = new WeakReference(null);
			totalMemKB = 0;

            spriteBatch = new SpriteBatch(GraphicsDevice);

			fps = new FrameRateCounter(Game.Window.ClientBounds);

            Library.LoadFonts("Fonts/", new [] { "Times12" });
			
			base.Initialize();
		}

	    protected override void LoadContent()
	    {
            _debugFont = Library.GetFont("Times12");
            _font = Library.GetFont("Arial20");

            base.LoadContent();
	    }
	    #endregion
		
		#region Update and Draw

		/// <summary>
		/// Update the debug console
		/// </summary>
		public override void Update(GameTime gameTime)
		{
            if (IsActive)
            {
                fps.Update(gameTime);
            }

		    if (!gcReference.IsAlive)
            {
                // Nothing else holds the new object, so it lives only until the next collection
                // and each collection triggers one reading. Dividing by 1024 turns 5,242,880 bytes
                // into 5120 KB.
                gcReference = new WeakReference(new object());
                totalMemKB = GC.GetTotalMemory(false) / 1024;
            }

            // The list is copied because an expiring message calls OnDebugMessageRemoved, which
            // removes it from _debugMessages during the loop.
            foreach (var msg in _debugMessages.ToList())
            {
                msg.Update(DE.DeltaTime);
            }
			
			base.Update(gameTime);
		}

		/// <summary>
		/// Draw the debug console when it's active
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
            if (IsActive)
            {
                spriteBatch.Begin();

                fps.Draw(spriteBatch);

                foreach (var obj in DE.World.GetAllActiveObjects().Where(o => o.Graphic != null && o.Visible))
                {
                    LineDrawer.DrawRectangle(spriteBatch, 1f, Color.White, obj.BoundingBox);
                    LineDrawer.DrawRectangle(spriteBatch, 1f, Color.Red, obj.CollisionRect);
                }
                
                // Memory
                var memString = string.Format(MemStringFormat, totalMemKB);
                spriteBatch.DrawString(_font, memString, Vector2.Zero, Color.White);

                // Debug stuff
                var y = 30;
                // Lines start at y 30, below the memory text at the origin, and step down by 20,
                // so the third message sits at y 70.
                foreach (var msg in _debugMessages.ToList())
                {
                    spriteBatch.DrawString(_debugFont, msg.Message, new Vector2(10, y), Color.White);
                    y += 20;
                }

                spriteBatch.End();
            }

			base.Draw(gameTime);
		}

		#endregion

        /// <summary>
        /// Each call adds a new entry, even for text already shown. ttl is counted in DE.DeltaTime
        /// units.
        /// </summary>
        public void Log(string msg, float ttl = 2f)
        {
            _debugMessages.Add(new DebugMessage(OnDebugMessageRemoved, msg, ttl));
        }

        public void Log(string format, float ttl = 2f, params object[] args)
        {
            // string.Format runs here, so a malformed format string throws in the caller.
            _debugMessages.Add(new DebugMessage(OnDebugMessageRemoved, string.Format(format, args), ttl));
        }

        public void OnDebugMessageRemoved(DebugMessage debugMessage)
        {
            _debugMessages.Remove(debugMessage);
        }
	}
}
