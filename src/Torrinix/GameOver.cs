/*
 * Shows the game-over screen with a reason text, the score and a blinking continue prompt over its
 * own background texture. The three-argument constructor loads that texture and calls
 * Global.UnloadLevel. SetGameOverDisplay stores the texts, stops player and AI audio and switches
 * to the "gameover" track. After a one-second delay, Update blinks the prompt and waits for Enter,
 * A or B. It then saves the player's name and score, clears LevelLoaded and returns to the main
 * menu through mainMenu.Reset.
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
    public class GameOver
    {

        #region defines

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;
        Texture2D Background;


        string Title;
        string Reason;
        string Score;

        

        /// <summary>
        /// Blink is 0 or 1 and chooses the prompt colour in Draw. BlinkDown is the millisecond
        /// countdown to the next toggle.
        /// </summary>
        int Blink;
        int BlinkDown;

        int KeyDelay;
        

        #endregion

        #region public

        public GameOver()
        {
            // Do nothing
        }

        public void SetGameOverDisplay(string strTitle, string strReason, string strScore)
        {
            Title = strTitle;
            Reason = strReason;
            Score = strScore;

            // One second passes before input is read, so a button still held from play does not
            // skip this screen at once.
            KeyDelay = 1000;

            // Stop whatever playerinfo sound may be running.
            Global.PlayerInfo.StopSounds();
            Global.AI.TerminateAudio();

            // Content is set only by the three-argument constructor.
            Global.SoundManager.ChangeBackgroundTrack("gameover", Content);
        }

        public GameOver(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            BlinkDown = 100;
            Blink = 0;

            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();

            // The level is unloaded when this object is constructed, not when the screen is
            // displayed.
            Global.UnloadLevel();
        }

        ~GameOver()
        {
            Background = null;
        }

        private void LoadContent()
        {

            Background = Content.Load<Texture2D>("Starbeam/MainMenu/gameover");
        }

        public void Update(GameTime gameTime)
        {
            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;
            if (KeyDelay < 0)
            {
                KeyDelay = 0;

                KeyboardState k = Keyboard.GetState();
                GamePadState gp = GamePad.GetState(Global.Controller);

                // The blink timer only runs after KeyDelay has expired, so the prompt stays yellow
                // for the first second.
                BlinkDown -= gameTime.ElapsedGameTime.Milliseconds;

                if (BlinkDown < 0)
                {
                    // Each colour phase lasts 500 ms, so one full red-and-yellow cycle takes one
                    // second.
                    BlinkDown = 500;
                    Blink++;

                    if (Blink > 1)
                        Blink = 0;
                }

                if (k.IsKeyDown(Keys.Enter) | gp.IsButtonDown(Buttons.B) | gp.IsButtonDown(Buttons.A)) // back to main menu
                {
                    // The score is saved before the menu switch, so it is stored once for each
                    // confirm press that reaches this line.
                    Global.SaveFileManager.SaveNewScore(Global.PlayerInfo.Name, Global.PlayerInfo.Score);
                    Global.LevelLoaded = 0;

                    Global.DisplayMenuIndex = 1;
                    // Resetting the main menu puts its cursor on the first entry, restarts its
                    // timers and switches to the "mainmenu" track.
                    Global.mainMenu.Reset();
                }
            }
        }

        public void Draw(GameTime gameTime)
        {

            spriteBatch.Begin();

            Rectangle DestRect;
            Rectangle SourceRect;

            DestRect = new Rectangle(0, 0, 1280, 720);
            SourceRect = new Rectangle(0, 0, Global.TextureManager.MenuBackground.Width, Global.TextureManager.MenuBackground.Height);

            spriteBatch.Draw(Background, DestRect, SourceRect, Color.White);

            // x = 640 is the centre of the 1280-wide layout.
            Global.GameFont.DrawText(new Vector2(640, 425), spriteBatch, this.Reason, 12, Color.Yellow);

            Global.GameFont.DrawText(new Vector2(640, 475), spriteBatch, "Score", 12, Color.Yellow);
            Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, this.Score, 12, Color.Yellow);

            if (Blink == 0)
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, Global.GlobalText.ContinueButton, 12, Color.Yellow);
            else
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, Global.GlobalText.ContinueButton, 12, Color.Red);

            spriteBatch.End();
        }

        #endregion
    }
}
