/*
 * Holds one player's movement, jump, crouch, climb and animation state, and turns the current
 * gamepad and keyboard readings into that state on each call to CheckPlayerInput. Outside a pause
 * it sets horizontal movement, crouch, the jump impulse and climb speed. Keyboard keys are read
 * after the stick, so they take precedence. During a pause it only handles resuming, or leaving to
 * display 0. Pause changes go back to the caller through ref parameters and are gated by a button
 * delay that must be 0.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Secret_Santa
{
    public class Player_Santa
    {
        private Vector2 movevector;

        private bool jumping;

        private Rectangle collisionbox;

        private int direction;

        private int animationframe;

        private int animationtimer;

        //true if player is crouched down
        private bool crouched; 

        private bool climbing;

        private float climbspeed;

        public Player_Santa()
        {
            movevector = new Vector2(0f, 0f);

            // These are offsets from the player's position, not world coordinates: the box is 58
            // wide and 119 tall, starting 34 left of the position and 9 below it. HideZones adds
            // the position before testing.
            collisionbox = new Rectangle(-34, 9, 58, 119);
        }

        public float MoveVectorX
        {
            get { return movevector.X; }
            set { movevector.X = value; }
        }

        public float MoveVectorY
        {
            get { return movevector.Y; }
            set { movevector.Y = value; }
        }

        public bool Jumping
        {
            get { return jumping; }
            set { jumping = value; }
        }

        public Rectangle CollisionBox
        {
            get { return collisionbox; }
        }

        public bool Climbing
        {
            get { return climbing; }
            set { climbing = value; }
        }

        public int Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public int AnimationFrame
        {
            get { return animationframe; }
            set { animationframe = value; }
        }

        public int AnimationTimer
        {
            get { return animationtimer; }
            set { animationtimer = value; }
        }

        public bool Crouched
        {
            get { return crouched; }
            set { crouched = value; }
        }

        public float ClimbSpeed
        {
            get { return climbspeed; }
            set { climbspeed = value; }
        }

        #region CheckController Input
        public void CheckPlayerInput(PlayerIndex gamecontroller, SoundManager soundeffects, ref int displayindex, ref bool paused, ref int buttondelay)
        {
            //read the controller buttons
            GamePadState padstate = GamePad.GetState(gamecontroller);
            KeyboardState keystate = Keyboard.GetState();

            // While paused, the movement values keep what they held before the pause.
            if (!paused)
            {
                //Read horizontal stick
                movevector.X = padstate.ThumbSticks.Left.X;

                // D is read after A, so with both held X ends at 1; either key overrides any stick
                // value.
                if (keystate.IsKeyDown(Keys.A))
                {
                    movevector.X = -1f;
                }

                if (keystate.IsKeyDown(Keys.D))
                {
                    movevector.X = 1f;
                }

                //Down on the Left stick, treat as crouch down
                if (keystate.IsKeyDown(Keys.LeftShift) || padstate.ThumbSticks.Left.Y < -0.5)
                {
                    // Crouching is refused in the air and stops horizontal movement, so a crouched
                    // player stands still.
                    if (!jumping)
                    {
                        crouched = true;
                        movevector.X = 0f;
                    }
                    else
                    {
                        crouched = false;
                    }
                }
                else
                {
                    crouched = false;
                }

                //if press A or left joystick up - then jump
                if (padstate.IsButtonDown(Buttons.A) || keystate.IsKeyDown(Keys.Space) || padstate.ThumbSticks.Left.Y > 0.5)
                {
                    // The -20 impulse is applied only when not already jumping, and this method
                    // never clears jumping, so another jump needs Jumping reset through its
                    // property.
                    if (!jumping)
                    {
                        jumping = true;
                        movevector.Y = -20f;
                    }
                }

                // Negated so that stick up (Y 1.0) gives -1, matching W. S is read last and wins
                // over both W and the stick. Stick up past 0.5 also triggers the jump above.
                climbspeed = -padstate.ThumbSticks.Left.Y;

                if (keystate.IsKeyDown(Keys.W))
                {
                    climbspeed = -1f;
                }

                if (keystate.IsKeyDown(Keys.S))
                {
                    climbspeed = 1f;
                }

                //check if the player is pausing the game
                if ((padstate.IsButtonDown(Buttons.Start) | keystate.IsKeyDown(Keys.Escape)) && buttondelay == 0)
                {
                    paused = true;
                    buttondelay = 1000;
                }
            }
            else if (buttondelay == 0)
            {
                //check if the player is resuming the game
                if ((padstate.IsButtonDown(Buttons.A) | padstate.IsButtonDown(Buttons.Start) | keystate.IsKeyDown(Keys.Escape)))
                {
                    paused = false;
                    buttondelay = 1000;
                }

                // Checked after the resume test, so holding A together with Back still ends
                // unpaused with displayindex set to 0.
                if (padstate.IsButtonDown(Buttons.Back) || keystate.IsKeyDown(Keys.E))
                {
                    paused = false;
                    displayindex = 0;
                    buttondelay = 1000;
                }
            }
        }
        #endregion
    }
}
