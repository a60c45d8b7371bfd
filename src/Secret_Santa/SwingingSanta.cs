using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    /// <summary>
    /// The Santa a player steers along the lights. The levels move him and set his state; this
    /// class keeps that state, animates him and reads the pause button.
    /// </summary>
    public class SwingingSanta
    {
        private PlayerIndex gamecontroller;

        private Vector2 position;

        private Vector2 moveby;

        //hand-holds still to reach: world x, y and the house index in z
        private List<Vector3> movepoints;

        private List<Automove> movezones;

        //0 hanging, 1 moving to a hand-hold, 2 walking a roof, 3 dropping off, 4 falling, 5 jumping on
        private int moving;

        private int mistakes;

        private int inarow;

        private bool lightused;

        //degrees
        private float angle;

        private bool active;

        private int lives;

        private float alpha;

        private float jumpmod;

        private int jumping;

        private int animationframe;

        private int animationtimer;

        public SwingingSanta(PlayerIndex controller)
        {
            gamecontroller = controller;
            movepoints = new List<Vector3>();
            movezones = new List<Automove>();
            alpha = 1f;
        }

        public PlayerIndex GameController
        {
            get { return gamecontroller; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float PosX
        {
            get { return position.X; }
        }

        public float PosY
        {
            get { return position.Y; }
        }

        public Vector2 MoveBy
        {
            get { return moveby; }
            set { moveby = value; }
        }

        public List<Vector3> MovePoints
        {
            get { return movepoints; }
        }

        public List<Automove> MoveZones
        {
            get { return movezones; }
        }

        public int Moving
        {
            get { return moving; }
            set { moving = value; }
        }

        public int Mistakes
        {
            get { return mistakes; }
            set { mistakes = value; }
        }

        public int InARow
        {
            get { return inarow; }
            set { inarow = value; }
        }

        public bool LightUsed
        {
            get { return lightused; }
            set { lightused = value; }
        }

        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public int Lives
        {
            get { return lives; }
            set { lives = value; }
        }

        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        public float JumpMod
        {
            get { return jumpmod; }
            set { jumpmod = value; }
        }

        public int Jumping
        {
            get { return jumping; }
            set { jumping = value; }
        }

        /// <summary>
        /// Advances the animation: frames of 100 ms, four to a sheet, while Santa is on the move;
        /// hanging still shows the first frame.
        /// </summary>
        public void DoUpdate(int timems)
        {
            if (moving == 0)
            {
                animationframe = 0;
                animationtimer = 0;
                return;
            }
            animationtimer += timems;
            if (animationtimer >= 100)
            {
                animationtimer -= 100;
                animationframe = (animationframe + 1) % 4;
            }
        }

        /// <summary>
        /// The current 128x128 frame, taken from the sheet that Moving selects.
        /// </summary>
        public Rectangle GetSourceRect()
        {
            return new Rectangle(animationframe * 128, 0, 128, 128);
        }

        public void CheckPlayerInput(SoundManager soundeffects, ref int displayindex, ref bool paused, ref int buttondelay)
        {
            CheckPlayerInput(gamecontroller, soundeffects, ref displayindex, ref paused, ref buttondelay);
        }

        /// <summary>
        /// Only the pause is read here; the answer buttons, the stick and the D-pad belong to the
        /// level.
        /// </summary>
        public void CheckPlayerInput(PlayerIndex controller, SoundManager soundeffects, ref int displayindex, ref bool paused, ref int buttondelay)
        {
            GamePadState padstate = GamePad.GetState(controller);
            KeyboardState keystate = Keyboard.GetState();

            //check if the player is pausing the game
            if (!paused && (padstate.IsButtonDown(Buttons.Start) | keystate.IsKeyDown(Keys.Escape)) && buttondelay == 0)
            {
                paused = true;
                buttondelay = 1000;
            }
        }

        /// <summary>
        /// With rumble on, the pad shakes harder with each mistake not yet made good, and is still
        /// while there are none.
        /// </summary>
        public void DoVibrate(bool enabled)
        {
            float strength = 0f;
            if (enabled)
            {
                strength = MathHelper.Clamp(mistakes * 0.25f, 0f, 1f);
            }
            GamePad.SetVibration(gamecontroller, strength, strength);
        }
    }
}
