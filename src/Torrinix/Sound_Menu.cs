/*
 * Lets the player set sound-effect and music volume from 0 to 100 in steps of 5, then keep or drop
 * the change. ResetMenu copies both volumes from the sound manager into local working values and
 * puts the cursor on the first of four rows: sound FX, music, Ok and Cancel. Update moves the
 * cursor and changes the working values, previewing them as it goes: a sound-FX change plays a
 * clip at the new level, and a music change is passed to MakeSoundChanges(MusicVol, SoundVol). Ok
 * writes the working values back to the manager. Both Ok and Cancel then call the parameterless
 * MakeSoundChanges and leave for the pause screen while a level is loaded, or for menu index 1
 * otherwise.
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
    public class Sound_Menu 
    {

         // Variables

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private ContentManager Content;                  /// Content manager for loading

        /// <summary>
        /// Selected row, kept within 0 to 3: 0 sound FX, 1 music, 2 Ok, 3 Cancel.
        /// </summary>
        int MenuOption;
        /// <summary>
        /// Milliseconds before input is read again: 500 after ResetMenu, 250 after a cursor move
        /// and 100 after a volume step, so holding a direction repeats at those rates.
        /// </summary>
        int KeyDelay;
        /// <summary>
        /// Working volumes in percent; the manager's volume properties change only when Ok is
        /// chosen.
        /// </summary>
        int MusicVol;
        int SoundVol;





        public Sound_Menu()
        {
        }

        // Reset the menu options
        public void ResetMenu()
        {
            KeyDelay = 500;
            MenuOption = 0;
            MusicVol = Global.SoundManager.MusicVolume;
            SoundVol = Global.SoundManager.SoundFXVolume;
        }

        /// <summary>
        /// Only stores the shared objects; the working volumes and delay stay 0 until ResetMenu
        /// runs.
        /// </summary>
        public Sound_Menu(GraphicsDeviceManager GraphicMan, SpriteBatch Draw, ContentManager Contents)
        {
            graphics = GraphicMan;
            spriteBatch = Draw;
            Content = Contents;

        }


        public void Update(GameTime gameTime)
        {

            // Called on every update before the delay check, so it runs even while input is held
            // off.
            Global.SoundManager.SoundCheck();

            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;

            // Check to make sure that we don't select too fast
            if (KeyDelay < 0)
            {
                KeyDelay = 0;


                // Get the keyboard input
                KeyboardState currentkeyboardstate = Keyboard.GetState();
                GamePadState buttonstate = GamePad.GetState(Global.Controller);

           

                // Keyboard and left stick are tested separately, so holding both moves the cursor
                // twice in one update, still clamped at 0.
                if (currentkeyboardstate.IsKeyDown(Keys.W) | currentkeyboardstate.IsKeyDown(Keys.Up))
                {

                    MenuOption--;
                    if (MenuOption < 0)
                    {
                        MenuOption = 0;
                    }
                    KeyDelay = 250;
                }

                GamePadThumbSticks thumbSticks;
                thumbSticks = buttonstate.ThumbSticks;

                // Any positive stick Y counts as up; this code applies no threshold of its own.
                if (thumbSticks.Left.Y > 0.0f)
                {

                    MenuOption--;
                    if (MenuOption < 0)
                    {
                        MenuOption = 0;
                    }
                    KeyDelay = 250;
                }

                GamePadThumbSticks thumbSticks2;
                thumbSticks2 = buttonstate.ThumbSticks;

                // Down mirrors up and is clamped at row 3, Cancel.
                if (thumbSticks2.Left.Y < 0.0f)
                {

                    MenuOption++;
                    if (MenuOption > 3)
                    {
                        MenuOption = 3;
                    }
                    KeyDelay = 250;
                }




                if (currentkeyboardstate.IsKeyDown(Keys.S) | currentkeyboardstate.IsKeyDown(Keys.Down))
                {

                    MenuOption++;
                    if (MenuOption > 3)
                    {
                        MenuOption = 3;
                    }
                    KeyDelay = 250;
                }

                // Only rows 0 and 1 react to left. On Ok or Cancel nothing happens and the delay
                // stays 0, so input is read again on the next update.
                if (currentkeyboardstate.IsKeyDown(Keys.A) | currentkeyboardstate.IsKeyDown(Keys.Left) | buttonstate.ThumbSticks.Left.X < 0.0f)
                {
                    switch (MenuOption)
                    {
                        case 0:
                        

                                // Example: a SoundVol of 3 becomes -2 and is clamped to 0. Playing
                                // effects are stopped and one test clip plays at the new level, so
                                // each step is heard on its own.
                                SoundVol -= 5;
                                if (SoundVol < 0)
                                {
                                    SoundVol = 0;
                                }

                                Global.SoundManager.StopSoundEffects();
                                Global.SoundManager.CreateSoundClip("playerlaser", SoundVol);
                                KeyDelay = 100;
                            

                            break;
                        case 1:
                            // Music changes are heard at once through MakeSoundChanges with the
                            // working values, before Ok stores them.
                            MusicVol -= 5;
                            if (MusicVol < 0)
                            {
                                MusicVol = 0;
                            }
                            Global.SoundManager.MakeSoundChanges(MusicVol, SoundVol);
                            KeyDelay = 100;
                            break;
                    }


                }

                // Left and right are both tested, so holding both gives a step down and then a
                // step up in the same update.
                if (currentkeyboardstate.IsKeyDown(Keys.D) | currentkeyboardstate.IsKeyDown(Keys.Right) | buttonstate.ThumbSticks.Left.X > 0.0f)
                {
                    switch (MenuOption)
                    {
                        case 0:
                            // Example: 98 + 5 = 103, which is clamped to 100.
                            SoundVol += 5;
                            if (SoundVol > 100)
                            {
                                SoundVol = 100;
                            }

                            Global.SoundManager.StopSoundEffects();
                            Global.SoundManager.CreateSoundClip("playerlaser", SoundVol);
                            KeyDelay = 100;

                            break;
                        case 1:
                            MusicVol += 5;
                            if (MusicVol > 100)
                            {
                                MusicVol = 100;
                            }
                            Global.SoundManager.MakeSoundChanges(MusicVol, SoundVol);
                            KeyDelay = 100;
                            break;
                    }


                }


                // Now check for a button hit
                if (currentkeyboardstate.IsKeyDown(Keys.Enter) | currentkeyboardstate.IsKeyDown(Keys.Space) | buttonstate.IsButtonDown(Buttons.X) | buttonstate.IsButtonDown(Buttons.A))
                {

                    // 250 is the delay left in place for Ok and Cancel; the volume rows overwrite
                    // it with 100.
                    KeyDelay = 250;

                    switch (MenuOption)
                    {
                        // Sound Vol
                        case 0:
                            // Confirming on a volume row raises it by 5 as right does, but plays
                            // no test clip and does not call MakeSoundChanges.
                            SoundVol += 5;
                            if (SoundVol > 100)
                            {
                                SoundVol = 100;
                            }
                            KeyDelay = 100;
                            break;

                        // Music Vol
                        case 1:
                            MusicVol += 5;
                            if (MusicVol > 100)
                            {
                                MusicVol = 100;
                            }
                            KeyDelay = 100;
                            break;

                        // Ok
                        case 2:
                          
                                // This is the only place the working values are written back to
                                // the manager.
                                Global.SoundManager.SoundFXVolume = SoundVol;
                                Global.SoundManager.MusicVolume = MusicVol;
                                Global.SoundManager.MakeSoundChanges();
                                // A nonzero LevelLoaded sends the player to menu index 3 and
                                // resets the pause screen; otherwise the player goes to index 1.
                                if (Global.LevelLoaded != 0)
                                {
                                    Global.DisplayMenuIndex = 3;
                                    Global.PauseScreen.ResetForm();
                                }
                                else
                                {
                                    Global.DisplayMenuIndex = 1;
                                }
                         

                            break;

                        // Cancel
                        case 3:
                            // Cancel leaves the manager's volume properties as ResetMenu read
                            // them, then calls the same parameterless MakeSoundChanges that Ok
                            // uses.
                            Global.SoundManager.MakeSoundChanges();

                            if (Global.LevelLoaded != 0)
                            {
                                Global.DisplayMenuIndex = 3;
                                Global.PauseScreen.ResetForm();
                            }
                            else
                            {
                                Global.DisplayMenuIndex = 1;
                            }
                            break;

                    }
                }

            }
        }




        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();


            // Draw the menu background
            Rectangle destinationrectangle = new Rectangle(0, 0, 1280, 720);
            // The background is the shared menu texture from the texture manager, scaled into 1280
            // by 720.
            Rectangle sectionToDraw = new Rectangle(0, 0, Global.TextureManager.MenuBackground.Width, Global.TextureManager.MenuBackground.Height);
            spriteBatch.Draw(Global.TextureManager.MenuBackground, destinationrectangle, sectionToDraw, Color.White);

            Global.GameFont.DrawText(new Vector2(640, 350), spriteBatch, "Sound Options", 16, Color.Firebrick, 1);



            // Each row is drawn red when selected and yellow otherwise; rows are 50 px apart
            // starting at y 400.
            if (MenuOption == 0)
            {
                Global.GameFont.DrawText(new Vector2(640, 400), spriteBatch, "Sound FX Volume: " + SoundVol + "%", 14, Color.Red, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 400), spriteBatch, "Sound FX Volume: " + SoundVol + "%", 14, Color.Yellow, 1);
            }


            if (MenuOption == 1)
            {
                Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Music Volume: " + MusicVol + "%", 14, Color.Red, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Music Volume: " + MusicVol + "%", 14, Color.Yellow, 1);
            }

       
            if (MenuOption == 2)
            {
                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, "Ok", 14, Color.Red, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, "Ok", 14, Color.Yellow, 1);
            }

            if (MenuOption == 3)
            {
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, "Cancel", 14, Color.Red, 1);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, "Cancel", 14, Color.Yellow, 1);
            }



            spriteBatch.End();

        }



    }
}
