/*
 * Shows the saved high-score table in pages of ten over a stretched background, then hands control
 * back to the main menu. Reset starts a cycle, and Update counts each page down from 5000 ms. When
 * the first page runs out, Update moves to entries 11 to 20 if save slot 10 holds a nonzero score.
 * Otherwise, or once that second page has also run out, it resets the main menu and sets
 * Global.DisplayMenuIndex to 1. A blink counter toggles every 500 ms to alternate the continue
 * prompt between yellow and red, and a 500 ms input delay keeps the press that opened the screen
 * from closing it at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Torrinix
{
    public class HighScores
    {



          //***** Variables ******//
      
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private ContentManager Content;
        /// <summary>
        /// Blink phase, only ever 0 or 1; Draw picks the continue prompt's colour from it.
        /// </summary>
        private int Flash;
        /// <summary>
        /// Milliseconds left until Flash toggles; it starts at 0, so the first Update toggles at
        /// once.
        /// </summary>
        private int NextChange;
        /// <summary>
        /// Milliseconds left on the current page; Reset sets it to 5000.
        /// </summary>
        private int PageFlip;
        /// <summary>
        /// Index of the first save slot shown: 0 for ranks 1 to 10, 10 for ranks 11 to 20.
        /// </summary>
        private int DisplayFrom;
        /// <summary>
        /// Milliseconds during which CheckKeyboard ignores input; set only by Reset.
        /// </summary>
        int keydelay;
        Texture2D SplashText;

        //***** End Variables ******//







        public HighScores()
        {
            
        }




        /// <summary>
        /// Loads the background straight away, so Draw can use it even before the first Reset.
        /// </summary>
        public HighScores(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();
        }

        // Rest the screen cycle
        public void Reset()
        {
            DisplayFrom = 0;
            PageFlip = 5000;
            keydelay = 500;
        }


        private void LoadContent()
        {

            // Load the menu background
            SplashText = Content.Load<Texture2D>("Starbeam/MainMenu/highscores");


        }


        //***** Begin Update ******//

        public void Update(GameTime gameTime)
        {


            CheckKeyboard(gameTime.ElapsedGameTime.Milliseconds);

            NextChange -= gameTime.ElapsedGameTime.Milliseconds;

            // Example: with NextChange at 10 and a 16 ms frame it becomes -6, so Flash goes from 0
            // to 1 (or from 1 back to 0) and the wait restarts at 500.
            if (NextChange < 0)
            {
                NextChange = 500;
                Flash++;
                if (Flash > 1)
                {
                    Flash = 0;
                }
            }


            PageFlip -= gameTime.ElapsedGameTime.Milliseconds;
            if (PageFlip < 0)
            {
                // A zero score in slot 10 means there is no eleventh entry and so no second page.
                // After the second page DisplayFrom is already 10, so the screen closes as well.
                // Example: 5000 ms for ranks 1-10, 5000 more for ranks 11-20, then the menu.
                if (DisplayFrom == 10 || Global.SaveFileManager.Save[10].Score==0)
                {
                    Global.mainMenu.Reset();
                    Global.DisplayMenuIndex = 1;
                }
                else
                {


                    PageFlip = 5000;
                    DisplayFrom = 10;

                }
            }

        }

        //***** End Update ******//




        //***** Begin Draw ******//


 
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // Draw the high score background
            Rectangle destinationrectangle = new Rectangle(0, 0, 1280, 720);
            // The whole texture is scaled into the fixed 1280 by 720 area.
            Rectangle sectionToDraw = new Rectangle(0, 0, SplashText.Width, SplashText.Height);
            spriteBatch.Draw(SplashText, destinationrectangle, sectionToDraw, Color.White);




            Global.GameFont.DrawText(new Vector2(320, 230), spriteBatch, "Position", 16, Color.Yellow, 1);
            Global.GameFont.DrawText(new Vector2(500, 230), spriteBatch, "Score", 16, Color.Yellow, 1);
            Global.GameFont.DrawText(new Vector2(750, 230), spriteBatch, "Name", 16, Color.Yellow, 1);

            // The rank shown counts on from the page's first entry, so the second page shows 11 to
            // 20. Entries with a zero score are left blank.
            for (int displayscore = 0; displayscore < 10; displayscore++)
            {
           

                // Reads slots DisplayFrom to DisplayFrom + 9, so the save array is indexed up to
                // 19. Rows sit 30 px apart from y 260, putting the tenth row at 530.
                if (Global.SaveFileManager.Save[displayscore+DisplayFrom].Score != 0)
                {
                    Global.GameFont.DrawText(new Vector2(320, 260+(displayscore*30)), spriteBatch, (displayscore+DisplayFrom+1).ToString(), 12, Color.Yellow, 1);
                    Global.GameFont.DrawText(new Vector2(500, 260 + (displayscore * 30)), spriteBatch, Global.SaveFileManager.Save[displayscore + DisplayFrom].Score.ToString(), 12, Color.Yellow, 1);
                    Global.GameFont.DrawText(new Vector2(750, 260 + (displayscore * 30)), spriteBatch, Global.SaveFileManager.Save[displayscore + DisplayFrom].Name, 12, Color.Yellow, 1);
                }
            }


            // The prompt text and position stay the same; only the colour follows Flash.
            if (Flash == 0)
            {

                Global.GameFont.DrawText(new Vector2(640, 575), spriteBatch, Global.GlobalText.ContinueButton, 16, Color.Yellow, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 575), spriteBatch, Global.GlobalText.ContinueButton, 16, Color.Red, 1);
            }

  

            spriteBatch.End();

        }

        //***** End Draw ******//



        // Check for player keyboard hits
        private void CheckKeyboard(int timems)
        {

            // Get the keyboard input
            KeyboardState currentkeyboardstate = Keyboard.GetState();

            GamePadState buttonstate = GamePad.GetState(Global.Controller);

            // Example: a keydelay of 500 with 16 ms frames needs 32 updates. The update that
            // brings it to 0 still returns, so input counts from the next update.
            if (keydelay > 0)
            {
                keydelay -= timems;
                if (keydelay < 0)
                {
                    keydelay = 0;

                }

                return;
            }

            // Check to see if the player has hit the enter key or A button
            if (currentkeyboardstate.IsKeyDown(Keys.Enter) | buttonstate.IsButtonDown(Buttons.A))
            {
                Global.mainMenu.Reset();
                Global.DisplayMenuIndex = 1;
                return;
            }

            MouseState mouse;
            mouse = Mouse.GetState();

            // A left click also switches to index 1, but without calling mainMenu.Reset first.
            if (mouse.LeftButton == ButtonState.Pressed)
            {
                Global.DisplayMenuIndex = 1;

            }

        }



    }
}
