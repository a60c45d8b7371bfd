/*
 * Shows the end-of-game screen in three states driven by Update. State 0 scrolls a closing message
 * up from y 600, state 1 holds it for 3 seconds, and state 2 alternates a credits page and the
 * final score every 3.5 seconds. Reset must run before each showing; it restarts the music, the
 * scroll and the state, and needs the ContentManager stored by the second constructor. In state 2,
 * after a one-second delay, pressing A saves the score and returns to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
    class clsGameFinished
    {
        private string VideoFile;
        private Rectangle VideoWindow;

        private int Playstate;
        private int Blink;
        private int BlinkDown;
        private int credittoggle;
        private int creditdisplay;
        private float scrolltextposition;
        private int scrolltimer;
        private int KeyDelay;

        
        private Texture2D background;
        private ContentManager Content;

        public clsGameFinished()
        {

        }
        public clsGameFinished(ContentManager ContMan)
        {
           Playstate = 0;
            // LoadContent takes the parameter directly, so the background loads before Content is
            // stored; the parameterless constructor loads nothing.
            LoadContent(ContMan); 
            Content = ContMan;
        }

        public void LoadContent(ContentManager content)
        {
            background = content.Load<Texture2D>("Starbeam/MainMenu/complete");
        }

        public void Reset()
        {
            Global.SoundManager.ChangeBackgroundTrack("gamefinished", Content);
            creditdisplay = 0;
            scrolltextposition = 600;
            Playstate = 0;
        }



        private void DrawLineOfText(string text, int yoffset, SpriteBatch spritebatch)
        {
            // Every line is offset from scrolltextposition, so the whole block scrolls together.
            Global.GameFont.DrawText(new Vector2(640, scrolltextposition + yoffset), spritebatch, text,25, Color.Red,1);
               
        }

        public void Draw(SpriteBatch spritebatch)
        {

            Rectangle destrect =  new Rectangle(0,0, 1280 , 720);
            Rectangle backgroundsize = new Rectangle(0, 0, 1280, 720);
            spritebatch.Begin();

             spritebatch.Draw(background, destrect, backgroundsize, Color.White);

             // States 0 and 1 both draw the message; in state 1 it stays where the scrolling
             // stopped.
             if (Playstate != 2)
             {
                 DrawLineOfText("THE DESTRUCTION OF THE", 0, spritebatch);
                 DrawLineOfText("MOTHERSHIP HAS THE", 50, spritebatch);
                 DrawLineOfText("ALIEN FLEET", 100, spritebatch);
                 DrawLineOfText("RUNNING SCARED", 150, spritebatch);
                 DrawLineOfText("THE GALAXY IS", 250, spritebatch);
                 DrawLineOfText("SAFE AGAIN", 300, spritebatch);
                 DrawLineOfText("FOR NOW...", 350, spritebatch);



                 
             }
             else
             {
                 if (creditdisplay == 0)
                 {
                     Global.GameFont.DrawText(new Vector2(640, 350), spritebatch, "Credits", 20, Color.Red);

                     Global.GameFont.DrawText(new Vector2(640, 420), spritebatch, "programming: Sam Carter", 20, Color.Red);
                     Global.GameFont.DrawText(new Vector2(640, 460), spritebatch, "Artwork: Alex Reed", 20, Color.Red);
                 }
                 else
                 {
                     
                     Global.GameFont.DrawText(new Vector2(640, 350), spritebatch, "Game Completed", 20, Color.Red);

                     Global.GameFont.DrawText(new Vector2(640, 425), spritebatch, "Final Score: " + Global.PlayerInfo.Score, 20, Color.Red);
                 }
             }

             spritebatch.End();
        }

        public void Update(int TimeMS)
        {
            GamePadState gamepad = GamePad.GetState(Global.Controller);

            if (Playstate == 0)
            {
                if (gamepad.IsButtonDown(Buttons.A))
                {
                    // Holding A doubles the speed from 100 to 200 pixels per second; going from
                    // 600 to below 200 takes about 4 s, or 2 s with A held.
                    scrolltextposition -= (float)(200 * (TimeMS / 1000.0));
                }
                else
                {
                    scrolltextposition -= (float)(100 * (TimeMS / 1000.0));
                }

                if (scrolltextposition < 200)
                {
                    Playstate = 1;
                    // credittoggle is reused: a 3000 ms hold here, then 3500 ms per page in state
                    // 2.
                    credittoggle = 3000;
                }
            }
            else if (Playstate == 1)
            {
                credittoggle -= TimeMS;
                if (credittoggle < 0)
                {
                    Playstate = 2;
                    creditdisplay = 0;
                    credittoggle = 3500;
                    KeyDelay = 1000;

                }
            }
            else
            {
                // KeyDelay holds input off for the first second of state 2.
                KeyDelay -= TimeMS;
                if (KeyDelay < 0)
                {
                    // Clamped at 0, so every later call runs the page and input logic.
                    KeyDelay = 0;


                    BlinkDown -= TimeMS;
                    if (BlinkDown < 0)
                    {
                        BlinkDown = 500;
                        Blink += 1;
                        if (Blink > 1)
                        {
                            Blink = 0;
                        }
                    }

                    credittoggle -= TimeMS;
                    if (credittoggle < 0)
                    {

                        // creditdisplay flips between 0, the credits page, and 1, the final score.
                        creditdisplay++;
                        if (creditdisplay > 1)
                        {
                            creditdisplay = 0;
                        }
                        credittoggle = 3500;
                    }


                    if (gamepad.IsButtonDown(Buttons.A))
                    {
                        // Saved before the menu switch, so the score is stored as this screen is
                        // left.
                        Global.SaveFileManager.SaveNewScore(Global.PlayerInfo.Name, Global.PlayerInfo.Score);
                        Global.DisplayMenuIndex = 1;
                        Global.mainMenu.Reset();
                    }

                }

            }
        }


    }
}
