/*
 * Lets the player pick a resolution from Global.ResolutionsAvailable and a fullscreen flag, then
 * apply them with Ok or discard them with Cancel. ResetMenu copies the current Global settings
 * into the working fields ResMenu and ScreenMode. Edits change only those fields until Ok calls
 * ChangeResolution. ChangeResolution computes a scale factor and horizontal offset from a 1280x720
 * layout and stores them in Global.Resolution as (width, height, scale, offset). Both Ok and
 * Cancel return to the pause screen (3) when a level is loaded and to the main menu (1) otherwise.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Torrinix
{
    public class Video_Menu
    {

        #region Defines

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        /// <summary>
        /// 0 is the resolution row, 1 fullscreen, 2 Ok and 3 Cancel.
        /// </summary>
        int MenuOption;
        /// <summary>
        /// Index into Global.ResolutionsAvailable. It wraps at both ends, and Draw indexes the list
        /// with it.
        /// </summary>
        int ResMenu;
        int KeyDelay;
        /// <summary>
        /// Working copy of the fullscreen setting: 0 is windowed and any other value is fullscreen,
        /// as ChangeResolution reads it.
        /// </summary>
        int ScreenMode;

        #endregion

        #region Public

        public Video_Menu()
        {
            // Nothing needed for constructor
        }

        /// <summary>
        /// Sets a 500 ms input delay, puts the cursor on the resolution row and loads the current
        /// settings into the working fields.
        /// </summary>
        public void ResetMenu()
        {
            KeyDelay = 500;
            MenuOption = 0;

            ResMenu = 0;
            // Linear search for the entry whose X and Y match the active resolution. If none
            // matches, ResMenu stays at 0, the first entry.
            for (int i = 0; i < Global.ResolutionsAvailable.Count() ; i++)
            {
                if (Global.ResolutionsAvailable[i].X == Global.Resolution.X && Global.ResolutionsAvailable[i].Y == Global.Resolution.Y)
                {
                    ResMenu = i;
                    break;
                }
            }

            ScreenMode = Global.FullScreen;
                
            
        }

        /// <summary>
        /// This constructor does not call ResetMenu, so the fields start at 0 until ResetMenu runs.
        /// </summary>
        public Video_Menu(GraphicsDeviceManager GraphicMan, SpriteBatch Draw, ContentManager Contents)
        {
            graphics = GraphicMan;
            spriteBatch = Draw;
            Content = Contents;
        }

        public void Update(GameTime gameTime)
        {
            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;

            if (KeyDelay < 0)
            {
                KeyDelay = 0;

                KeyboardState k = Keyboard.GetState();
                GamePadState gp = GamePad.GetState(Global.Controller);

                // Keyboard and stick are tested in separate ifs. If both are pressed in the same
                // frame, the cursor moves twice: from 2 it goes to 0.
                if (k.IsKeyDown(Keys.W) | k.IsKeyDown(Keys.Up))
                {
                    MenuOption -= 1;
                    if (MenuOption < 0)
                        MenuOption = 0;

                    KeyDelay = 250;
                }

                if (gp.ThumbSticks.Left.Y > 0)
                {
                    MenuOption -= 1;
                    if (MenuOption < 0)
                        MenuOption = 0;

                    KeyDelay = 250;
                }

                if (gp.ThumbSticks.Left.Y < 0)
                {
                    MenuOption += 1;
                    // The cursor stops at Cancel (3).
                    if (MenuOption > 3)
                        MenuOption = 3;

                    KeyDelay = 250;
                }

                if (k.IsKeyDown(Keys.S) | k.IsKeyDown(Keys.Down))
                {
                    MenuOption += 1;
                    if (MenuOption > 3)
                        MenuOption = 3;

                    KeyDelay = 250;
                }

                // Left
                if (k.IsKeyDown(Keys.A) | k.IsKeyDown(Keys.Left) | gp.ThumbSticks.Left.X < 0)
                {
                    switch (MenuOption)
                    {
                        case 0: // resolutions
                            // Wraps to the last entry. Example: with 4 resolutions, index 0
                            // becomes 3.
                            ResMenu -= 1;
                            if (ResMenu < 0)
                                ResMenu = Global.ResolutionsAvailable.Count() - 1;
                            KeyDelay = 250;
                            break;

                        case 1: // FullScreen
                            // Left and right both simply toggle between 0 and 1.
                            if (ScreenMode == 0)
                                ScreenMode = 1;
                            else
                                ScreenMode = 0;
                            KeyDelay = 250;
                            break;
                    }
                }

                // Right
                if (k.IsKeyDown(Keys.D) | k.IsKeyDown(Keys.Right) | gp.ThumbSticks.Left.X > 0)
                {
                    switch (MenuOption)
                    {
                        case 0: // resolutions
                            // Wraps to the first entry. Example: with 4 resolutions, index 3
                            // becomes 0.
                            ResMenu += 1;
                            if (ResMenu > Global.ResolutionsAvailable.Count() - 1)
                                ResMenu = 0;
                            KeyDelay = 250;
                            break;

                        case 1: // FullScreen
                            if (ScreenMode == 0)
                                ScreenMode = 1;
                            else
                                ScreenMode = 0;
                            KeyDelay = 250;
                            break;
                    }
                }


                // Selections
                if (k.IsKeyDown(Keys.Enter) | k.IsKeyDown(Keys.Space) | gp.IsButtonDown(Buttons.X) | gp.IsButtonDown(Buttons.A))
                {
                    // The delay is set before the switch, so every confirm press is throttled
                    // whichever row is selected.
                    KeyDelay = 250;

                    switch (MenuOption)
                    {
                        case 0: // resolutions

                            // Confirming on the resolution row steps forward, the same as Right.
                            ResMenu += 1;
                            if (ResMenu > Global.ResolutionsAvailable.Count() - 1)
                                ResMenu = 0;
                            KeyDelay = 250;
                            break;

                        case 1: // FullScreen

                            if (ScreenMode == 0)
                                ScreenMode = 1;
                            else
                                ScreenMode = 0;
                            break;
                        case 2: // Ok
                            // The settings are applied first, and then control returns to the
                            // screen that matches whether a level is loaded.
                            ChangeResolution(ResMenu, ScreenMode);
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
                        // Cancel leaves Global.Resolution and Global.FullScreen untouched. The
                        // next ResetMenu reloads the working fields from them.
                        case 3: // Cancel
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


        /// <summary>
        /// ResIndex must be a valid index into Global.ResolutionsAvailable. FullScreen uses the
        /// same 0-or-other rule as ScreenMode.
        /// </summary>
        public void ChangeResolution(int ResIndex, int FullScreen)
        {    

                int x = (int)Global.ResolutionsAvailable[ResIndex].X;
                int y = (int)Global.ResolutionsAvailable[ResIndex].Y;


                // Calculate the reso info
                float ScaleFactor;
                float ScreenCentering;

                // Example values: 1920x1080 gives ScaleX 1.5 and ScaleY 1.5. 1920x720 gives ScaleX
                // 1.5 and ScaleY 1.0. 1280x1024 gives ScaleX 1.0 and ScaleY about 1.42.
                float ScaleX = 0.00078125f * x;
                float ScaleY = 0.0013888889f * y;

                // Calculate scaling ( based on intended resolution )
                if (ScaleX > ScaleY)
                {
                    // The display is relatively wider than the layout, so height limits the scale.
                    // Example 1920x720: the scale is 1.0, CorrectWidth is 1280 and the offset is
                    // (1920 - 1280) / 2 = 320.
                    ScaleFactor = ScaleY;

                    float CorrectWidth = 1280 * ScaleFactor;

                    ScreenCentering = (x - CorrectWidth) / 2;
                }
                else
                {
                    // Equal or narrower displays scale by width and get no horizontal offset.
                    // Example 1280x1024: the scale is 1.0 and the offset is 0, and no vertical
                    // offset is computed.
                    ScaleFactor = ScaleX;
                    ScreenCentering = 0;
                }

                // Save Res
                Global.Resolution = new Vector4(x, y, ScaleFactor, ScreenCentering);
                // Global.FullScreen is the value ResetMenu later copies back into ScreenMode.
                Global.FullScreen = FullScreen;

                // Resize/switch to new graphics settings.
                graphics.PreferredBackBufferWidth = (int)Global.Resolution.X;
                graphics.PreferredBackBufferHeight = (int)Global.Resolution.Y;
                if (FullScreen == 0)
                    graphics.IsFullScreen = false;
                else
                    graphics.IsFullScreen = true;

                // XNA applies the preferred back buffer size and the fullscreen mode only when
                // ApplyChanges is called.
                graphics.ApplyChanges();

                // Both rectangles are set to fixed logical sizes, whatever resolution was chosen.
                Global.GameWindow = new Rectangle(0, 0, 1280, 600);
                Global.DisplayWindow = new Rectangle(0, 0, 1280, 720);
              
        }
        

        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle DestRect;
            Rectangle SourceRect;

            DestRect = new Rectangle(0, 0, 1280, 720);
            SourceRect = new Rectangle(0, 0, Global.TextureManager.MenuBackground.Width, Global.TextureManager.MenuBackground.Height);

            spriteBatch.Draw(Global.TextureManager.MenuBackground, DestRect, SourceRect, Color.White);


            Global.GameFont.DrawText(new Vector2(640, 350), spriteBatch, "Graphics Options", 16, Color.Firebrick, 1);


            // The label shows the working selection ResMenu, not the active Global.Resolution,
            // until Ok is pressed.
            if (MenuOption == 0)
                Global.GameFont.DrawText(new Vector2(640, 400), spriteBatch, "Resolution: " + Global.ResolutionsAvailable[ResMenu].X + "x" + Global.ResolutionsAvailable[ResMenu].Y, 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 400), spriteBatch, "Resolution: " + Global.ResolutionsAvailable[ResMenu].X + "x" + Global.ResolutionsAvailable[ResMenu].Y, 14, Color.Yellow, 1);

            // Each else binds to its nearest if, so the outer test picks the colour and the inner
            // test picks the text from the working ScreenMode.
            if (MenuOption == 1)
                if (ScreenMode == 0)
                    Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Fullscreen: FALSE", 14, Color.Red, 1);
                else
                    Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Fullscreen: TRUE", 14, Color.Red, 1);
            else
                if (ScreenMode == 0)
                    Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Fullscreen: FALSE", 14, Color.Yellow, 1);
                else
                    Global.GameFont.DrawText(new Vector2(640, 450), spriteBatch, "Fullscreen: TRUE", 14, Color.Yellow, 1);

            if (MenuOption == 2)
                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, "Ok", 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 500), spriteBatch, "Ok", 14, Color.Yellow, 1);

            if (MenuOption == 3)
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, "Cancel", 14, Color.Red, 1);
            else
                Global.GameFont.DrawText(new Vector2(640, 550), spriteBatch, "Cancel", 14, Color.Yellow, 1);


            spriteBatch.End();
        }

        #endregion

    }
}
