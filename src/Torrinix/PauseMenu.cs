/*
 * Runs the in-game pause menu on top of the current level. Update counts down a key-repeat delay,
 * then reads the keyboard and the gamepad chosen by Global.Controller to move a selection among
 * three items, and on confirm writes Global state such as Pause and DisplayMenuIndex to switch
 * screens. Draw first renders the loaded level, then the pause panel and the three labels over it,
 * with the selected label in red. ResetForm puts the selection back on the first item and blocks
 * input for 250 ms, so it should run before the menu is shown.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Torrinix
{
    public class PauseMenu
    {
        // GraphicsDeviceManager Object
        private GraphicsDeviceManager graphics;
        // SpriteBatch Object
        private SpriteBatch spriteBatch;
        //Content Manager
        private ContentManager Content;

        /// <summary>
        /// Selected row: 0 Return to Game, 1 Sound Options, 2 Exit Game; Update clamps it to 0..2
        /// without wrapping around.
        /// </summary>
        private int SelectedItem;
        /// <summary>
        /// Milliseconds left before input is read again; Update lowers it by each frame's elapsed
        /// time.
        /// </summary>
        private int KeyDelay;

        /// <summary>
        /// NO Argument Constructor
        /// </summary>
        public PauseMenu() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="GDManager">Passing the GraphicsDeviceManager to this class</param>
        /// <param name="SBatch">Passing the Sprite Batch to this calss</param>
        /// <param name="ContMan">Passing the Content Manager to this class</param>
        public PauseMenu(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;

            LoadContent();
        }

        //Load Game Content
        private void LoadContent()
        {
        }

        //Update Game Content
        public void Update(GameTime gameTime)
        {
            // At 60 frames per second this takes off about 16 ms a frame, so a 250 ms delay runs
            // out after roughly 16 frames.
            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;

            Global.DisableVibrate();

            // Input is only read once the delay is below zero; a value of exactly zero still waits
            // one more frame.
            if (KeyDelay < 0)
            {
                #region Menu Control

                // Setting it to 0 means that if nothing is pressed, next frame's subtraction takes
                // it below zero again and input is polled every frame; a move overwrites it with
                // 250.
                KeyDelay = 0;
                //==============================================================================
                KeyboardState keystate = Keyboard.GetState();
                GamePadState gamepad = GamePad.GetState(Global.Controller);
                //==============================================================================
                if (keystate.IsKeyDown(Keys.W) || keystate.IsKeyDown(Keys.Up) |
                    gamepad.ThumbSticks.Left.Y > 0.0)
                {
                    // Any positive left-stick Y counts as up, with no dead zone of its own; the
                    // clamp keeps the selection on the first row when up is held at the top.
                    SelectedItem--;
                    if (SelectedItem < 0)
                    {
                        SelectedItem = 0;
                    }
                    // With a 250 ms delay, holding a direction steps about four rows per second.
                    KeyDelay = 250;
                }

                if (keystate.IsKeyDown(Keys.S) || keystate.IsKeyDown(Keys.Down) |
                    gamepad.ThumbSticks.Left.Y < 0.0)
                {
                    SelectedItem++;
                    // Clamped at the last row, so holding down at the bottom stays on Exit Game.
                    if (SelectedItem > 2)
                    {
                        SelectedItem = 2;
                    }
                    KeyDelay = 250;
                }

                // Confirm does not set KeyDelay, so the chosen action is applied again on each
                // frame the button stays down while this menu keeps being updated.
                if (keystate.IsKeyDown(Keys.Enter) || keystate.IsKeyDown(Keys.Space) |
                    gamepad.IsButtonDown(Buttons.X) | gamepad.IsButtonDown(Buttons.A))
                {
                    switch (SelectedItem)
                    {
                        case 0: // Return to Game
                            // Unpauses and maps level N to display index 10 + N; for example level
                            // 3 gives 13. For any LevelLoaded outside 1..4, only Pause is cleared
                            // and DisplayMenuIndex stays as it was.
                            Global.Pause = 0;
                            switch (Global.LevelLoaded)
                            {
                                case 1:
                                    Global.DisplayMenuIndex = 11;
                                    break;

                                case 2:
                                    Global.DisplayMenuIndex = 12;
                                    break;

                                case 3:
                                    Global.DisplayMenuIndex = 13;
                                    break;

                                case 4:
                                    Global.DisplayMenuIndex = 14;
                                    break;
                            }
                            break;

                        case 1: // Sound Options
                            // Switches to display index 6 and resets the sound menu before it is
                            // shown.
                            Global.DisplayMenuIndex = 6;
                            Global.SoundMenu.ResetMenu();
                            break;

                        case 2: // Exit Game
                            // Switches to display index 2 and sets the game-over title and
                            // subtitle, passing the player's current score as a string.
                            Global.DisplayMenuIndex = 2;
                            Global.GameEnd.SetGameOverDisplay("Game Over",
                                "You Deserted Your Post",
                                Global.PlayerInfo.Score.ToString());
                            break;
                    }
                }

                #endregion
            }
        }

        public void ResetForm()
        {
            // The 250 ms lockout means a confirm press still held when the menu opens is not read
            // straight away.
            KeyDelay = 250;
            SelectedItem = 0;
        }

        /// <summary>
        /// Draw Game Content
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            // The level is drawn before spriteBatch.Begin, so it runs outside this method's batch
            // and ends up under the panel; if LevelLoaded is outside 1..4, only the panel is
            // drawn.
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

            Rectangle DisplayRectangle, SourceRectangle;

            // The panel is centred on (640, 350) in unscaled pixels; a 400×300 texture, for
            // example, is placed at (440, 200).
            DisplayRectangle = new Rectangle(
                640 - (Global.TextureManager.PauseMenu.Width / 2),
                350 - (Global.TextureManager.PauseMenu.Height / 2),
                Global.TextureManager.PauseMenu.Width,
                Global.TextureManager.PauseMenu.Height);

            // The source is the whole texture, so the panel is drawn at its native size.
            SourceRectangle = new Rectangle(0, 0,
                Global.TextureManager.PauseMenu.Width,
                Global.TextureManager.PauseMenu.Height);

            spriteBatch.Draw(Global.TextureManager.PauseMenu,
                DisplayRectangle, SourceRectangle, Color.White);

            int CenterX = 640;

            // Text X is 640 scaled by Global.Resolution.Z plus Resolution.W, and Y is the panel
            // top plus a scaled offset; with Z = 1 the title sits 25 px below the panel top.
            Global.GameFont.DrawText(new Vector2(
                (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                (float)DisplayRectangle.Top + (25 * Global.Resolution.Z)),
                spriteBatch,
                "Game Paused", 12, Color.White, 1, 0);

            // Each row is drawn red when selected and yellow otherwise, at scaled offsets of 75,
            // 120 and 200 below the panel top.
            if (SelectedItem == 0)
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (75 * Global.Resolution.Z)),
                    spriteBatch, "Return To Game", 12, Color.Red, 1, 0);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (75 * Global.Resolution.Z)),
                    spriteBatch, "Return To Game", 12, Color.Yellow, 1, 0);
            }

            if (SelectedItem == 1)
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (120 * Global.Resolution.Z)),
                    spriteBatch, "Sound Options", 12, Color.Red, 1, 0);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (120 * Global.Resolution.Z)),
                    spriteBatch, "Sound Options", 12, Color.Yellow, 1, 0);
            }

            if (SelectedItem == 2)
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (200 * Global.Resolution.Z)),
                    spriteBatch, "Exit Game", 12, Color.Red, 1, 0);
            }
            else
            {
                Global.GameFont.DrawText(new Vector2(
                    (CenterX * Global.Resolution.Z) + Global.Resolution.W,
                    (float)DisplayRectangle.Top + (200 * Global.Resolution.Z)),
                    spriteBatch, "Exit Game", 12, Color.Yellow, 1, 0);
            }

            spriteBatch.End();
        }
    }
}
