/*
 * Runs the title screen and decides which controller and storage device the game will use. Until a
 * start input is seen, Update polls pads One to Four for A, then Enter, then the left mouse
 * button. The first hit records the controller in Global.Controller, creates a new GameSave and
 * begins the platform storage selector for that player. On the next update CheckEndSelect finishes
 * the selector, passes the device to the save manager, loads its data and switches to menu index
 * 1. Separately, a 500 ms timer toggles the start prompt between yellow and red, and Reset sets
 * the controller back to player one and starts the menu music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using Microsoft.Xna.Framework.Storage;

namespace Torrinix
{



    public class Splash
    {


         //***** Variables ******//
      
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private ContentManager Content;
        /// <summary>
        /// Blink phase, 0 or 1, read by Draw to colour the start prompt.
        /// </summary>
        private int Flash;
        /// <summary>
        /// Milliseconds until Flash toggles; it starts at 0, so the first update toggles at once.
        /// </summary>
        private int NextChange;
        /// <summary>
        /// Set once a start input is seen. Until the next update has handed over the chosen storage
        /// and switched the menu index, input is not polled.
        /// </summary>
        private bool ShowingStorageSelect;
        /// <summary>
        /// Handle returned by BeginShowSelector and ended by CheckEndSelect on the following
        /// update.
        /// </summary>
        IAsyncResult StorageResult;

        //***** End Variables ******//

        Texture2D SplashText;


        



        public Splash()
        {
            
        }




        public Splash(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();


        }


        private void LoadContent()
        {

            // Load the menu background
            SplashText = Content.Load<Texture2D>("Starbeam/MainMenu/background");

 

        }



        /// <summary>
        /// The first update after the start press ends the storage selector, gives the chosen
        /// device to the save manager, loads the saved scores and settings, and moves on to menu
        /// index 1.
        /// </summary>
        private void CheckEndSelect()
        {
            // Under the Begin/End async pattern, EndShowSelector waits for the selector if it has
            // not finished, so this update can stall until the player picks a device.
            Global.SaveFileManager.SetDevice(StorageDevice.EndShowSelector(StorageResult));
            // SetDevice comes first so that LoadData has a device to read from.
            Global.SaveFileManager.LoadData();
            ShowingStorageSelect = false;
            Global.DisplayMenuIndex = 1;
           
        }

        public void Update(GameTime gameTime)
        {
            // Input polling and ending the selector never happen in the same update, so the
            // selector is begun in one update and ended in a later one.
            if (!ShowingStorageSelect)
            {
                CheckKeyboard();
            }
            else
            {
                CheckEndSelect();
            }

            // Example: with 16 ms frames the counter drops below 0 on about every 32nd update.
            NextChange -= gameTime.ElapsedGameTime.Milliseconds;

            if (NextChange < 0)
            {
                NextChange = (int)500;
                Flash++;
                if (Flash > 1)
                {
                    Flash = 0;
                }
            }

            

        }






        // Begin the draw mode
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // Draw the background
            Rectangle destinationrectangle = new Rectangle(0, 0, 1280, 720);
            Rectangle sectionToDraw = new Rectangle(0, 0, SplashText.Width, SplashText.Height);
            spriteBatch.Draw(SplashText, destinationrectangle, sectionToDraw, Color.White);

            if (Flash == 0)
            {

                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, Global.GlobalText.Start, 16, Color.Yellow, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, Global.GlobalText.Start, 16, Color.Red, 1);
            }


            spriteBatch.End();
        }

        // Check for player keyboard hits
        private void CheckKeyboard()
        {

            // Get the keyboard input
            KeyboardState currentkeyboardstate = Keyboard.GetState();
            MouseState mouse;
            // Check to see if any player has hit the A button, the enter key or the mouse button

            GamePadState buttonstategoldone = GamePad.GetState(PlayerIndex.One);
           

                if (buttonstategoldone.IsButtonDown(Buttons.A))
                {

                    Global.Controller = PlayerIndex.One;
                    // A fresh GameSave replaces any earlier save manager before the selector
                    // starts; the device is given to it only in CheckEndSelect.
                    Global.SaveFileManager = new GameSave();
                    ShowingStorageSelect = true;
                    StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                    return;
                }

                GamePadState buttonstategoldtwo = GamePad.GetState(PlayerIndex.Two);
              

                    if (buttonstategoldtwo.IsButtonDown(Buttons.A))
                    {
                        Global.Controller = PlayerIndex.Two;
                        Global.SaveFileManager = new GameSave();
                        ShowingStorageSelect = true;
                        StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.Two, null, null);
                        return;
                    }


                    GamePadState buttonstategoldthree = GamePad.GetState(PlayerIndex.Three);
              

                        if (buttonstategoldthree.IsButtonDown(Buttons.A))
                        {
                            Global.Controller = PlayerIndex.Three;
                            Global.SaveFileManager = new GameSave();
                            ShowingStorageSelect = true;
                            StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.Three,null, null);
                            return;
                        }




                        GamePadState buttonstatenewfour = GamePad.GetState(PlayerIndex.Four);
                
                        if (buttonstatenewfour.IsButtonDown(Buttons.A))
                        {
                            Global.Controller = PlayerIndex.Four;
                            Global.SaveFileManager = new GameSave();
                            ShowingStorageSelect = true;
                            StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.Four, null, null);
                            return;
                        }



                        // Keyboard and mouse starts are treated as player one.
                        if (currentkeyboardstate.IsKeyDown(Keys.Enter))
                        {
                            Global.Controller = PlayerIndex.One;
                            Global.SaveFileManager = new GameSave();
                            ShowingStorageSelect = true;
                            StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                            return;
                        }


                        mouse = Mouse.GetState();

                        // This is the last check, so it needs no return.
                        if (mouse.LeftButton == ButtonState.Pressed)
                        {
                            Global.Controller = PlayerIndex.One;
                            Global.SaveFileManager = new GameSave();
                            ShowingStorageSelect = true;
                            StorageResult = Microsoft.Xna.Framework.Storage.StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                        }    

        }



        public void Reset()
        {
           
            // CheckKeyboard sets the controller again from whichever input starts the game; other
            // screens read Global.Controller for their pad input.
            Global.Controller = PlayerIndex.One;

            // Play the background theme sound
            Global.SoundManager.ChangeBackgroundTrack("mainmenu", Content);
        }





    }
}
