/*
 * Drives the title menu, which has four rows: start, sound options, either purchase or high scores
 * depending on trial mode, and exit. Update takes elapsed milliseconds as an int and runs two
 * countdowns. KeyDelay throttles input. ScoreFlip switches to the high-score screen (index 7)
 * after 5000 ms without navigation. CheckKeyboard moves the cursor and acts on Enter or A.
 * Starting a game reseeds with the elapsed time, builds a fresh Level1 and Player and selects
 * screen 11. Reset is the entry point for returning here, and it also restarts the menu music.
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
    public class MainMenu
    {

        #region Defines

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;
        

        /// <summary>
        /// Values 0 to 3 match the row order in Draw and the cases in CheckKeyboard.
        /// </summary>
        int CurrentSelect;

        int KeyDelay;

        /// <summary>
        /// Milliseconds of idle time left before the menu switches to high scores.
        /// </summary>
        int ScoreFlip;

        #endregion

        #region Public Functions
        public MainMenu()
        {
            // Do nothing.
        }

        public MainMenu(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            CurrentSelect = 0;

            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();
            // Input waits one second after construction.
            KeyDelay = 1000;
            ScoreFlip = 5000;
        }

        private void LoadContent()
        {
        }

        /// <summary>
        /// gameTime is already a millisecond count. It is also passed on to CheckKeyboard, where it
        /// becomes the new seed.
        /// </summary>
        public void Update(int gameTime)
        {
            KeyDelay -= gameTime;

            // ScoreFlip counts down even while input is delayed. It is checked first, and the
            // return skips input for that frame.
            ScoreFlip -= gameTime;
            if (ScoreFlip < 0)
            {
                Global.HighScoresMenu.Reset();
                Global.DisplayMenuIndex = 7;
                return;
            }

            if (KeyDelay < 0)
            {
                KeyDelay = 0;

                // Only up and down reset ScoreFlip. Confirming resets only KeyDelay.
                CheckKeyboard(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle DestRect;
            Rectangle SourceRect;

            DestRect = new Rectangle(0, 0, 1280, 720);
            SourceRect = new Rectangle(0, 0, Global.TextureManager.MenuBackground.Width, Global.TextureManager.MenuBackground.Height);

            spriteBatch.Draw(Global.TextureManager.MenuBackground, DestRect, SourceRect, Color.White);

            if (CurrentSelect == 0)
                Global.GameFont.DrawText(new Vector2(640, 375), spriteBatch, "Start New Game", 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 375), spriteBatch, "Start New Game", 14, Color.Yellow, 1);

            
            if (CurrentSelect == 1)
                Global.GameFont.DrawText(new Vector2(640, 425), spriteBatch, "Sound Options", 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 425), spriteBatch, "Sound Options", 14, Color.Yellow, 1);
            


            // The same trial check guards case 2 in CheckKeyboard, so the label and its action
            // stay in step.
            if (Purchasing.TrialController.IsTrialMode)
            {
                if (CurrentSelect == 2)
                    Global.GameFont.DrawText(new Vector2(640, 525), spriteBatch, "Purchase Game", 14, Color.Red, 1);
                else
                    Global.GameFont.DrawText(new Vector2(640, 525), spriteBatch, "Purchase Game", 14, Color.Yellow, 1);
            }
            else
            {
                if (CurrentSelect == 2)
                    Global.GameFont.DrawText(new Vector2(640, 525), spriteBatch, "High Scores", 14, Color.Red, 1);
                else
                    Global.GameFont.DrawText(new Vector2(640, 525), spriteBatch, "High Scores", 14, Color.Yellow, 1);
            }
                


            if (CurrentSelect == 3)
                Global.GameFont.DrawText(new Vector2(640, 600), spriteBatch, "Exit Game", 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 600), spriteBatch, "Exit Game", 14, Color.Yellow, 1);

            spriteBatch.End();
        }

        #endregion

        #region Private Functions

        private void CheckKeyboard(int gameTime)
        {
            KeyboardState k = Keyboard.GetState();
            GamePadState gp = GamePad.GetState(Global.Controller);

            // Check for key depress
            if (k.IsKeyDown(Keys.W) || k.IsKeyDown(Keys.Up) | gp.ThumbSticks.Left.Y > 0)
            {
                // Up stops at row 0 and does not wrap.
                if (CurrentSelect > 0)
                    CurrentSelect--;

                

                KeyDelay = 250;
                // Any movement restarts the idle timer. Example: after 4.9 s idle, pressing down
                // sets it back to 5000 ms.
                ScoreFlip = 5000;
            }
            if (k.IsKeyDown(Keys.S) || k.IsKeyDown(Keys.Down) | gp.ThumbSticks.Left.Y < 0)
            {

                // Down stops at row 3, the last row.
                if (CurrentSelect < 3)
                    CurrentSelect++;

                KeyDelay = 250;
                ScoreFlip = 5000;
            }
            // Confirm accepts only Enter or A here. Space and X do nothing on this menu.
            if (k.IsKeyDown(Keys.Enter) | gp.IsButtonDown(Buttons.A))
            {
                KeyDelay = 250;
                switch (CurrentSelect)
                {
                    // A new Level1 and Player replace any earlier ones, so a new game starts with
                    // a score of 0. LevelLoaded = 1 goes together with screen 11, and the pause,
                    // continue and video screens read it.
                    case 0: // Start game

                        // Generate a new seed every time we start a new game
                        Global.UpdateSeed(gameTime);

                        // Reload the level ( levels shouldn't be static, so we can save performance by not reloading )
                        Global.LevelOne = new Level1(graphics, spriteBatch, Content);

                        // New player record
                        Global.PlayerInfo = new Player(Global.PlayerAccountName, 0, 0, new Rectangle(6, 0, 52, 24));
                        Global.Pause = 0;
                        Global.DisplayMenuIndex = 11;
                        Global.LevelLoaded = 1;

                        break;

                    case 1: // Sound options
                        // Opening sound options from here marks that no level is loaded.
                        Global.LevelLoaded = 0;
                        Global.DisplayMenuIndex = 6;

                            Global.SoundMenu.ResetMenu();
                        break;

                    case 2: // Highscores or demo purchasing
                        if (Purchasing.TrialController.IsTrialMode)
                        {
                            // The flag is set before Reset is called on the purchase screen.
                            Global.PurchaseScreen.ContinueOnPurchase = false;
                            Global.PurchaseScreen.Reset();
                            Global.DisplayMenuIndex = 10;
                        }
                        else
                        {
                            Global.HighScoresMenu.Reset();
                            Global.DisplayMenuIndex = 7;
                        }
                        break;

                    case 3: // Exit
                        // -1 is the screen index used for exiting.
                        Global.DisplayMenuIndex = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Puts the cursor on "Start New Game" and gives 250 ms of input delay and a full 5000 ms
        /// idle period.
        /// </summary>
        public void Reset()
        {
            CurrentSelect = 0;
            KeyDelay = 250;
            ScoreFlip = 5000;

            Global.SoundManager.ChangeBackgroundTrack("mainmenu", Content);
        }
        #endregion
    }
}
