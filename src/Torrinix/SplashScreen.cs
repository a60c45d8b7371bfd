using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Torrinix
{
    /// <summary>
    /// Shows the logo full screen, then switches to the main menu once a little over 2 seconds have
    /// built up.
    /// </summary>
    public class SplashScreen
    {
        // GraphicsDeviceManager Object
        private GraphicsDeviceManager graphics;
        // SpriteBatch Object
        private SpriteBatch spriteBatch;
        //Content Manager
        private ContentManager Content;
        private Texture2D Splash;
        private int Timeout;

        /// <summary>
        /// NO Argument Constructor
        /// </summary>
        public SplashScreen() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="GDManager">Passing the GraphicsDeviceManager to this class</param>
        /// <param name="SBatch">Passing the Sprite Batch to this calss</param>
        /// <param name="ContMan">Passing the Content Manager to this class</param>
        public SplashScreen(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            Timeout = 0;
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;

            LoadContent();
        }

        //Load Game Content
        private void LoadContent()
        {
            Splash = Content.Load<Texture2D>("Starbeam/MainMenu/lwclogo");
        }

        //Update splash animation
        public void Update(int gameTime)
        {
            // Update takes elapsed milliseconds as an int, not a GameTime.
            Timeout += gameTime;

            // The test is strictly greater than 2000. With 16 ms frames it passes on the 126th
            // call (2016 ms), not the 125th (2000 ms).
            if (Timeout > 2000)
            {
                Global.DisplayMenuIndex = 5;
                // The main menu is reset as it is switched to.
                Global.mainMenu.Reset();
            }
        }

        /// <summary>
        /// Draw Game Content
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // The logo is stretched to 1280x720 whatever the texture's own size.
            Rectangle DestinationRectangle = new Rectangle(0, 0, 1280, 720);
            Rectangle SourceRectangle = new Rectangle(0, 0, Splash.Width, Splash.Height);
            spriteBatch.Draw(Splash, DestinationRectangle, SourceRectangle, Color.White);
            spriteBatch.End();
        }
    }
}
