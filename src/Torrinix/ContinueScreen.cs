/*
 * Shows a "Restart Level?" Yes/No panel over the level that is currently loaded. Update reads the
 * keyboard and the gamepad for Global.Controller, but only after the KeyDelay countdown has run
 * out. Yes uses up one continue, unpauses the game, restarts the level numbered by
 * Global.LevelLoaded and sets DisplayMenuIndex to that level's screen (11 to 14). No sets
 * DisplayMenuIndex to 2. Draw paints the level first and then the panel, so the panel ends up on
 * top. ResetForm puts the cursor back on Yes and starts a fresh input delay.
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
    public class ContinueScreen
    {
        #region defines

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        // General flow variables

        int SelectedItem;
        /// <summary>
        /// Milliseconds left before input is read again. Update subtracts each frame's elapsed time
        /// and reads input only once the value drops below zero.
        /// </summary>
        int KeyDelay;

        #endregion

        #region Public functions

        /// <summary>
        /// Draw needs the three-argument constructor, because it uses spriteBatch and this
        /// constructor leaves it unset.
        /// </summary>
        public ContinueScreen()
        {
            // Nothing for constructor
        }

        public ContinueScreen(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();
        }

        private void LoadContent()
        {
        }

        public void Update(GameTime gameTime)
        {
            // Keydelay
            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;

            // The test is strictly below zero. Example: after ResetForm sets 250, at 16 ms per
            // frame the value is 250 - 16*16 = -6 on the 16th frame, and input is read on that
            // frame.
            if (KeyDelay < 0)
            {
                // Clamping to zero means an idle cursor reads input on every later frame. It also
                // keeps the countdown from running far negative.
                KeyDelay = 0;

                KeyboardState k = Keyboard.GetState();
                GamePadState gp = GamePad.GetState(Global.Controller);

                // Check for key depress
                if (k.IsKeyDown(Keys.W) || k.IsKeyDown(Keys.Up) | gp.ThumbSticks.Left.Y > 0)
                {
                    // Only 0 (Yes) and 1 (No) are drawn and handled.
                    SelectedItem -= 1;
                    // The cursor stops at the top and does not wrap around.
                    if (SelectedItem < 0)
                        SelectedItem = 0;

                    if (Global.Platform != 0 && SelectedItem == 2)
                        SelectedItem = 1;

                    // The delay is set only when the cursor moves. A held direction therefore
                    // moves the cursor about once every 250 ms.
                    KeyDelay = 250;
                }

                if (k.IsKeyDown(Keys.S) || k.IsKeyDown(Keys.Down) | gp.ThumbSticks.Left.Y < 0)
                {
                    SelectedItem += 1;
                    // The cursor stops at the bottom, No (1).
                    if (SelectedItem > 1)
                        SelectedItem = 1;

                    if (Global.Platform != 0 && SelectedItem == 2)
                        SelectedItem = 3;

                    KeyDelay = 250;
                }

                if (k.IsKeyDown(Keys.Enter) || k.IsKeyDown(Keys.Space) | gp.IsButtonDown(Buttons.X) | gp.IsButtonDown(Buttons.A))
                {
                    switch (SelectedItem)
                    {
                        // Pause and Continues change before the restart. Draw shows the
                        // decremented count in "Restarts Remaining".
                        case 0: // Yes
                            Global.Pause = 0;
                            Global.Continues--;

                            // LevelLoaded values 1 to 4 each restart their own level and select
                            // screens 11 to 14. Any other value leaves the screen index as it is,
                            // even though Pause and Continues have already changed.
                            switch (Global.LevelLoaded)
                            {
                                case 1:
                                    Global.LevelOne.RestartLevel();        
                                    Global.DisplayMenuIndex = 11;
                                    break;
                                case 2:
                                    Global.LevelTwo.RestartLevel();
                                    Global.DisplayMenuIndex = 12;
                                    break;
                                case 3:
                                    Global.LevelThree.RestartLevel();
                                    Global.DisplayMenuIndex = 13;
                                    break;
                                case 4:
                                    Global.LevelFour.RestartLevel();
                                    Global.DisplayMenuIndex = 14;
                                    break;
                            }
                            break;
                        case 1: // No
                            // No changes only the screen index. It does not touch Continues or the
                            // level.
                            Global.DisplayMenuIndex = 2;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets a 250 ms delay so that a key still held from the previous screen is not read
        /// straight away.
        /// </summary>
        public void ResetForm()
        {
            KeyDelay = 250;
            SelectedItem = 0;
        }

        public void Draw(GameTime gameTime)
        {
            // The level is drawn first, and the panel is drawn afterwards in its own Begin/End
            // pair so it appears on top.
            switch (Global.LevelLoaded)
            {
                case 1:
                    Global.LevelOne.Draw(gameTime);
                    break;
                case 2:
                    Global.LevelTwo.Draw(gameTime);
                    break;
                case 3:
                    Global.LevelThree.Draw(gameTime);
                    break;
                case 4:
                    Global.LevelFour.Draw(gameTime);
                    break;
            }

            spriteBatch.Begin();
            Rectangle DestRect;
            Rectangle SourceRect;

            // Centres the panel on a 1280-wide layout, with its vertical centre at 350. Example: a
            // 400x300 texture gives x = 640 - 200 = 440 and y = 350 - 150 = 200.
            int x = (1280 / 2) - (Global.TextureManager.PauseMenu.Width / 2);
            int y = 350 - (Global.TextureManager.PauseMenu.Height / 2);

            DestRect = new Rectangle(x, y, Global.TextureManager.PauseMenu.Width, Global.TextureManager.PauseMenu.Height);
            // The source rectangle covers the whole texture and matches the destination size, so
            // the panel is drawn unscaled.
            SourceRect = new Rectangle(0, 0, Global.TextureManager.PauseMenu.Width, Global.TextureManager.PauseMenu.Height);

            spriteBatch.Draw(Global.TextureManager.PauseMenu, DestRect, SourceRect, Color.White);

            
            // Every text line uses the panel's horizontal centre. The rows are offset downward
            // from the panel's top edge.
            x = 1280 / 2;

            Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 25), spriteBatch, "Restart Level?", 14, Color.White, 1, 0);

            // The selected row is drawn in red and the other row in yellow.
            if (SelectedItem == 0)
                Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 75), spriteBatch, "Yes", 14, Color.Red, 1, 0);
            else
                Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 75), spriteBatch, "Yes", 14, Color.Yellow, 1, 0);

            if (SelectedItem == 1)
                Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 125), spriteBatch, "No", 14, Color.Red, 1, 0);
            else
                Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 125), spriteBatch, "No", 14, Color.Yellow, 1, 0);

            Global.GameFont.DrawText(new Vector2(x, DestRect.Top + 200), spriteBatch, "Restarts Remaining: " + Global.Continues, 12, Color.Yellow, 1, 0);

            spriteBatch.End();
        }
        #endregion
    }
}
