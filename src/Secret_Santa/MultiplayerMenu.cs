/*
 * Runs a join screen for up to four players before a turn-based multiplayer level. Each frame,
 * CheckInput reads the keyboard and all four gamepads and records which player slots have joined
 * in the enabledplayers vector. Draw paints one status strip per slot from that same vector. A Y
 * press makes Draw show a full-screen instructions image, and while it is up CheckInput only looks
 * for a close press. With at least two slots joined, Enter or a pad X passes the slot flags to the
 * Multiplayer_Turns level and moves to display index 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    /// <summary>
    /// Inherits BackgroundTexture and SnowTexture from MenuBase; the constructor assigns both
    /// before base.Draw uses them.
    /// </summary>
    public class MultiplayerMenu : MenuBase
    {
        /// <summary>
        /// Holds one join flag per pad: X for PlayerIndex.One, Y for Two, Z for Three, W for Four.
        /// Only 0 and 1 are ever assigned, so exact float comparisons against those two values are
        /// reliable.
        /// </summary>
        private Vector4 enabledplayers;
        /// <summary>
        /// Sprite sheet with two 256x45 regions side by side. Draw takes the region at x 0 for a
        /// joined slot and the region at x 256 for an empty one.
        /// </summary>
        private Texture2D menutext;
        private Texture2D instructiontexture;

        /// <summary>
        /// When true, Draw shows only the instructions image and CheckInput ignores every join,
        /// leave and start press, so the slot flags cannot change while it is up.
        /// </summary>
        private bool showinstructions;

        public MultiplayerMenu(ContentManager content)
        {
            // All four slots start empty.
            enabledplayers = new Vector4(0, 0, 0, 0);

            // Paths are relative to the ContentManager root, so a missing asset makes Load throw
            // during construction rather than later in Draw.
            BackgroundTexture = content.Load<Texture2D>("SantaDash/Menus/multiplayermenu");
            menutext = content.Load<Texture2D>("SantaDash/Menus/multiplayeroptions");
            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            instructiontexture = content.Load<Texture2D>("SantaDash/Menus/multiplayerinstructions");
        }

        /// <summary>
        /// Draws nothing; this menu renders only textures, in Draw.
        /// </summary>
        public override void DrawFont(SpriteBatch spritebatch)
        {
        }

        public override void Draw(SpriteBatch spritebatch)
        {
            Rectangle sourceRectangle;
            Rectangle destinationRectangle;

            // The instructions image fills the whole 1280x720 area, so the background and slot
            // strips are skipped instead of being drawn underneath it.
            if (!showinstructions)
            {
                base.Draw(spritebatch);

                 // Each slot gets one strip at x 730, with rows 100 pixels apart from y 185 for
                 // player one down to y 485 for player four. A zero flag picks the sheet region
                 // starting at x 256; any other value picks the region at x 0.
                 if (enabledplayers.X == 0)
                {
                    sourceRectangle = new Rectangle(256, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 185, 256 , 45);
                    spritebatch.Draw(menutext, destinationRectangle, sourceRectangle, Color.White);
                }
                else
                {
                    sourceRectangle = new Rectangle(0, 0, 256, 45);
                    destinationRectangle = new Rectangle(730, 185, 256 , 45);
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
                // Source and destination rectangles are the same size, so the image is copied one
                // to one without scaling.
                sourceRectangle = new Rectangle(0, 0, 1280, 720);
                destinationRectangle = new Rectangle(0, 0, 1280, 720);
                spritebatch.Draw(instructiontexture, destinationRectangle, sourceRectangle, Color.White);
            }
        }

        //checks input on multiplayer menu
        public override bool CheckInput(PlayerIndex padindex, ref int displayindex, int timems, ref Multiplayer_Turns newlevel)
        {
            // Returns true only after setting displayindex for a screen change: 0 to go back, 3 to
            // start with enough players. Checks run in a fixed order: instructions, then keyboard,
            // then pads One to Four. The first check that returns ends the call, so later pads are
            // not read that frame. The keyboard state is read once and reused for every test.
            GamePadState controller = GamePad.GetState(padindex);
            KeyboardState keyboard = Keyboard.GetState();

            //if players want instructions
            if (showinstructions)
            {
                // While instructions are shown, A on any of the four pads or the G key closes
                // them. The call still returns false, so no screen change happens in that frame.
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

                // No close press was found, so the instructions stay up and the slot flags are
                // left as they were.
                return false;
            }

            // Escape leaves without looking at the slot flags.
            if (keyboard.IsKeyDown(Keys.Escape))
            {
                {
                    displayindex = 0;
                    return true;
                }
            }

            // Enter starts only when ControllerCheck finds two or more joined slots. The level's
            // controllers are set before displayindex changes, so they match the flags shown on
            // screen.
            if (keyboard.IsKeyDown(Keys.Enter) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 3;
                return true;
            }

            // Keyboard Y opens the instructions and returns at once, so no pad is read this frame.
            if (keyboard.IsKeyDown(Keys.Y))
            {
                showinstructions = true;
                return false;
            }

            // Press A to enter, B to exit for all players
            // set to 1 because A is pressed and haven't entered a final selection yet
            controller = GamePad.GetState(PlayerIndex.One);
            // Pad one A or keyboard 1 joins player one. Likewise, the number keys 1 to 4 join
            // players one to four, and NumPad1 to NumPad4 take the place of each pad's B.
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D1))
                enabledplayers.X = 1;

            // Y on any pad opens the instructions and returns immediately, skipping the pads after
            // it.
            if (controller.IsButtonDown(Buttons.Y))
            {
                showinstructions = true;
                return false;
            }

            // X on any pad starts under the same two-slot rule as Enter. With fewer slots the test
            // fails and reading continues with the next check.
            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 3;
                return true;
            }

            // if pressed b
            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad1))
            {
                // if enabledplayers.X == 1 then they were just pressed a and no final choice has been made
                if (enabledplayers.X == 1)
                {
                    // Player one's B does one of two things: with slot one set it only clears that
                    // slot; with slot one empty it sets displayindex to 0 and returns true.
                    // Example: A and B held together in one frame set X to 1 and then straight
                    // back to 0, without leaving.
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

            // Pads Two to Four leave with Back rather than B; their B only empties their own slot.
            if (controller.IsButtonDown(Buttons.Back))
            {
                displayindex = 0;
                return true;
            }

            if (controller.IsButtonDown(Buttons.X) && ControllerCheck())
            {
                SetLevelControllers(newlevel);

                //continue to menu
                displayindex = 3;
                return true;
            }

            // The clear runs after the A test, so holding A and B together ends the frame with the
            // slot empty.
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
                displayindex = 3;
                return true;
            }

            if (controller.IsButtonDown(Buttons.B) || keyboard.IsKeyDown(Keys.NumPad3))
                enabledplayers.Z = 0;
            //////////////////////////////////
            controller = GamePad.GetState(PlayerIndex.Four);
            if (controller.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.D4))
                enabledplayers.W = 1;

            // Pad four tests Back before Y, while pads Two and Three test Y first. When both are
            // held, pad four leaves the menu rather than opening the instructions.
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
                displayindex = 3;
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
            // Counts the slots whose flag equals 1 and passes when the count is above one.
            // Example: X=1, Y=0, Z=1, W=0 counts 2, so the check is true. X=1 alone counts 1, so
            // it is false and neither Enter nor X can start.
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
        private void SetLevelControllers(Multiplayer_Turns newlevel)
        {
            // Each pad gets an explicit true or false, so the level receives a value for all four
            // pads, not only for those that joined. newlevel is only called through here, even
            // though CheckInput holds it by ref.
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

            // Runs once, after all four flags have been set, so it sees the complete selection.
            newlevel.InitialiseControllers();
        }

        //resets default values
        public void Reset()
        {
            // Puts the menu back to its constructed state: no slot joined and instructions hidden.
            // Without this call, flags from an earlier visit stay in the instance.
            enabledplayers.X = 0;
            enabledplayers.Y = 0;
            enabledplayers.Z = 0;
            enabledplayers.W = 0;

            showinstructions = false;
        }
    }
}
