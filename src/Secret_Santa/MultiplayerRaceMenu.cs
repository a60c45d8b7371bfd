/*
 * Runs the join screen for up to four players before a multiplayer race. It uses the same layout
 * and controls as the turn-based join menu, but loads a race instructions image, starts a
 * Multiplayer_Race level and moves to display index 12. CheckInput polls the keyboard and four
 * gamepads each frame and marks joined slots in enabledplayers. Draw renders one strip per slot
 * from that same vector, or the full-screen instructions while showinstructions is set. A start
 * needs two joined slots, and SetLevelControllers then copies the four flags into the race level
 * before returning.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace Secret_Santa
{
    /// <summary>
    /// The constructor fills the BackgroundTexture and SnowTexture fields inherited from MenuBase,
    /// which base.Draw uses.
    /// </summary>
    public class MultiplayerRaceMenu : MenuBase
    {
        /// <summary>
        /// Four join flags, X to W standing for PlayerIndex.One to Four. Each is only ever set to 0
        /// or 1, which keeps the exact comparisons below reliable.
        /// </summary>
        private Vector4 enabledplayers;
        /// <summary>
        /// Holds two 256x45 regions side by side: the one at x 0 is drawn for a joined slot, the
        /// one at x 256 for an empty one.
        /// </summary>
        private Texture2D menutext;
        private Texture2D instructiontexture;

        /// <summary>
        /// Set by a Y press. While true, Draw skips the slot strips and CheckInput accepts nothing
        /// but a close press.
        /// </summary>
        private bool showinstructions;

        public MultiplayerRaceMenu(ContentManager content)
        {
            // No slot is joined at construction.
            enabledplayers = new Vector4(0, 0, 0, 0);

            BackgroundTexture = content.Load<Texture2D>("SantaDash/Menus/multiplayermenu");
            menutext = content.Load<Texture2D>("SantaDash/Menus/multiplayeroptions");
            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            // This instructions image is specific to the race menu; the other three assets are the
            // same ones the turn-based join menu loads.
            instructiontexture = content.Load<Texture2D>("SantaDash/Menus/raceinstructions");
        }

        /// <summary>
        /// Draws nothing; all of this menu's drawing happens in Draw.
        /// </summary>
        public override void DrawFont(SpriteBatch spritebatch)
        {
        }

        public override void Draw(SpriteBatch spritebatch)
        {
            Rectangle sourceRectangle;
            Rectangle destinationRectangle;

            // The instructions replace the whole screen, so base.Draw and the four strips are
            // skipped rather than drawn beneath the image.
            if (!showinstructions)
            {
                base.Draw(spritebatch);

                // The strip for player one sits at y 185; each later player is 100 pixels lower,
                // ending at y 485. A flag of 0 selects the sheet region at x 256, anything else
                // the region at x 0.
                if (enabledplayers.X == 0)
                {
                    sourceRectangle = new Rectangle(256, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 185, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
                else
                {
                    sourceRectangle = new Rectangle(0, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 185, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }

                if (enabledplayers.Y == 0)
                {
                    sourceRectangle = new Rectangle(256, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 285, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
                else
                {
                    sourceRectangle = new Rectangle(0, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 285, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }

                if (enabledplayers.Z == 0)
                {
                    sourceRectangle = new Rectangle(256, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 385, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
                else
                {
                    sourceRectangle = new Rectangle(0, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 385, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }

                if (enabledplayers.W == 0)
                {
                    sourceRectangle = new Rectangle(256, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 485, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
                else
                {
                    sourceRectangle = new Rectangle(0, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 485, 256, 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
            }
            else
            {
                    // Equal 1280x720 source and destination rectangles draw the image at its own
                    // size from the top-left corner.
                    sourceRectangle = new Rectangle(0, 0, 1280, 720);
                    destinationRectangle = new Rectangle(0, 0, 1280, 720);
                    spritebatch.Draw(instructiontexture, destinationRectangle, sourceRectangle, Color.White);
            }
        }

        //checks input on multiplayer race menu
        public override bool CheckInput(PlayerIndex padindex, ref int displayindex, int timems, ref Multiplayer_Race newlevel)
        {
            // Returns true only when displayindex has been changed: 0 to go back, 12 to start the
            // race. The order of checks matters, because the first one that returns ends the call.
            // That order is instructions, keyboard Escape, Enter and Y, then pads One to Four.
            GamePadState controller = GamePad.GetState(padindex);
            KeyboardState keyboard = Keyboard.GetState();

            //if players want instructions
            if (showinstructions)
            {
                // With instructions up, A on any pad or the G key hides them. False is returned
                // either way, so the menu stays on this screen this frame.
                controller = GamePad.GetState(PlayerIndex.One);
                if (controller.IsButtonDown(Buttons.A))
                {
                    showinstructions = false;
                    return false;
                }

                controller = GamePad.GetState(PlayerIndex.Two);
                if (controller.IsButtonDown(Buttons.A))
                {
                    showinstructions = false;
                    return false;
                }

                controller = GamePad.GetState(PlayerIndex.Three);
                if (controller.IsButtonDown(Buttons.A))
                {
                    showinstructions = false;
                    return false;
                }

                controller = GamePad.GetState(PlayerIndex.Four);
                if (controller.IsButtonDown(Buttons.A))
                {
                    showinstructions = false;
                    return false;
                }

                if (keyboard.IsKeyDown(Keys.G))
                {
                    showinstructions = false;
                    return false;
                }

                // Nothing closed the instructions, so they stay visible and no slot changes.
                return false;
            }

            // Escape goes back no matter how many slots have joined.
            if (keyboard.IsKeyDown(Keys.Escape))
            {
                {
                    displayindex = 0;
                    return true;
                }
            }

            // Enter needs at least two joined slots. The level is configured before displayindex
            // is set to 12, so it starts with exactly the slots shown.
            if (keyboard.IsKeyDown(Keys.Enter) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 12;
                return true;
            }

            // Keyboard Y shows the instructions and returns before any pad is read.
            if (keyboard.IsKeyDown(Keys.Y))
            {
                showinstructions = true;
                return false;
            }

            // Press A to enter, B to exit for all players
            // set to 1 because A is pressed and haven't entered a final selection yet
            controller = GamePad.GetState(PlayerIndex.One);
            // A on pad one or the 1 key joins player one. The keys 2, 3 and 4 do the same for the
            // other pads further down.
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D1))
                enabledplayers.X = 1;

            // Y on any pad shows the instructions and stops reading the remaining pads for this
            // frame.
            if (controller.IsButtonDown(Buttons.Y))
            {
                showinstructions = true;
                return false;
            }

            // Pad X starts the race under the same two-slot rule as Enter. If fewer have joined,
            // the test fails and the next check runs.
            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 12;
                return true;
            }

            // if pressed b
            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad1))
            {
                // if enabledplayers.X == 1 then they were just pressed a and no final choice has been made
                if (enabledplayers.X == 1)
                {
                    // For player one, B clears slot one if it is set; if it is already empty, the
                    // same press sets displayindex to 0 and returns true. Example: slot one empty
                    // and B pressed leaves the menu; slot one set and B pressed only empties it.
                    enabledplayers.X = 0;
                }
                // else the player has made the final selection to exit the multiplayer options
                else
                {
                    displayindex = 0;
                    return true;
                }
            }
            /////////////////////////////////
            controller = GamePad.GetState(PlayerIndex.Two);
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D2))
                enabledplayers.Y = 1;

            if (controller.IsButtonDown(Buttons.Y))
            {
                showinstructions = true;
                return false;
            }

            // Pads Two to Four leave through Back; their B press only empties their own slot.
            if (controller.IsButtonDown(Buttons.Back))
            {
                displayindex = 0;
                return true;
            }

            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 12;
                return true;
            }

            // Because this test follows the A test, A and B held together leave the slot empty at
            // the end of the frame.
            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad2))
                enabledplayers.Y = 0;
            ////////////////////////////////
            controller = GamePad.GetState(PlayerIndex.Three);
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D3))
                enabledplayers.Z = 1;

            if (controller.IsButtonDown(Buttons.Y))
            {
                showinstructions = true;
                return false;
            }

            if (controller.IsButtonDown(Buttons.Back))
            {
                displayindex = 0;
                return true;
            }

            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 12;
                return true;
            }

            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad3))
                enabledplayers.Z = 0;
            //////////////////////////////////
            controller = GamePad.GetState(PlayerIndex.Four);
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D4))
                enabledplayers.W = 1;

            // Pad four checks Back ahead of Y, the reverse of pads Two and Three, so holding both
            // on pad four leaves instead of showing the instructions.
            if (controller.IsButtonDown(Buttons.Back))
            {
                displayindex = 0;
                return true;
            }

            if (controller.IsButtonDown(Buttons.Y))
            {
                showinstructions = true;
                return false;
            }

            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 12;
                return true;
            }

            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad4))
                enabledplayers.W = 0;
            ///////////////////////////////

            //not enough controllers to continue
            return false;
        }


        //returns true if enough controllers turned on
        private bool ControllerCheck()
        {
            // Counts flags equal to 1 and requires more than one. Example: Y=1 and W=1 with X and
            // Z at 0 counts 2, so the start is allowed. Only W=1 counts 1, so it is refused.
            int enabled = 0;

            if (enabledplayers.X == 1) enabled++;
            if (enabledplayers.Y == 1) enabled++;
            if (enabledplayers.Z == 1) enabled++;
            if (enabledplayers.W == 1) enabled++;

            if (enabled > 1)
                return true;

            return false;
        }

        //sets the level to be have controllers activated if player has chosen
        private void SetLevelControllers(Multiplayer_Race newlevel)
        {
            // Sends true or false for every pad, so the race level gets a value for all four pads,
            // not only the joined ones. The level is only called through here, not replaced.
            if (enabledplayers.X == 0)
                newlevel.SetControllerActive(PlayerIndex.One, false);
            else
                newlevel.SetControllerActive(PlayerIndex.One, true);

            if (enabledplayers.Y == 0)
                newlevel.SetControllerActive(PlayerIndex.Two, false);
            else
                newlevel.SetControllerActive(PlayerIndex.Two, true);

            if (enabledplayers.Z == 0)
                newlevel.SetControllerActive(PlayerIndex.Three, false);
            else
                newlevel.SetControllerActive(PlayerIndex.Three, true);

            if (enabledplayers.W == 0)
                newlevel.SetControllerActive(PlayerIndex.Four, false);
            else
                newlevel.SetControllerActive(PlayerIndex.Four, true);

            // Called once, after the four SetControllerActive calls, so it works from the full set
            // of flags.
            newlevel.InitialiseControllers();
        }

        //resets default values
        public void Reset()
        {
            // Clears all four slots and hides the instructions, matching the constructor. Without
            // this call, earlier selections stay in the instance.
            enabledplayers.X = 0;
            enabledplayers.Y = 0;
            enabledplayers.Z = 0;
            enabledplayers.W = 0;

            showinstructions = false;
        }
    }
}
