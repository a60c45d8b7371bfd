using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace StarbeamDefenderGame
{
    /// <summary>
    /// Screen size menu: the pad shrinks or grows the factor the whole picture is scaled by, so
    /// the picture can be fitted inside the TV's edges. DoGameUpdate returns 1 when the menu closes.
    /// </summary>
    public class ScreenSize
    {
        Texture2D frametexture;
        float screensizemod;
        float startingsizemod;
        /// <summary>
        /// Milliseconds before the pad is read again; Setup starts it so the button that opened
        /// the menu does nothing here.
        /// </summary>
        int inputdelay;

        public ScreenSize()
        {
            screensizemod = 0.9f;
        }

        public float GetScreenSizeMod
        {
            get { return screensizemod; }
            set { screensizemod = value; }
        }

        public void LoadContent(ContentManager content, string folder)
        {
            frametexture = content.Load<Texture2D>(folder + "screensize");
        }

        public void Setup(float screenscale)
        {
            startingsizemod = screenscale;
            screensizemod = screenscale;
            inputdelay = 333;
        }

        /// <summary>
        /// Up or right grows the factor and down or left shrinks it, by 0.01 a step between 0.5
        /// and 1 (1 fills the screen). A keeps the factor, B restores the one given to Setup.
        /// </summary>
        public int DoGameUpdate(int timems, PlayerIndex controller)
        {
            inputdelay -= timems;
            if (inputdelay > 0)
                return 0;
            inputdelay = 0;

            GamePadState gamepadstate = GamePad.GetState(controller);
            if (gamepadstate.IsButtonDown(Buttons.A))
            {
                return 1;
            }
            if (gamepadstate.IsButtonDown(Buttons.B))
            {
                screensizemod = startingsizemod;
                return 1;
            }
            if (gamepadstate.ThumbSticks.Left.Y > .2f || gamepadstate.ThumbSticks.Left.X > .2f || gamepadstate.DPad.Up == ButtonState.Pressed || gamepadstate.DPad.Right == ButtonState.Pressed)
            {
                screensizemod = MathHelper.Min(screensizemod + 0.01f, 1f);
                inputdelay = 100;
            }
            if (gamepadstate.ThumbSticks.Left.Y < -.2f || gamepadstate.ThumbSticks.Left.X < -.2f || gamepadstate.DPad.Down == ButtonState.Pressed || gamepadstate.DPad.Left == ButtonState.Pressed)
            {
                screensizemod = MathHelper.Max(screensizemod - 0.01f, 0.5f);
                inputdelay = 100;
            }
            return 0;
        }

        /// <summary>
        /// Draws the frame over the whole 1280x720 picture, inside the caller's Begin and End.
        /// </summary>
        public void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(frametexture, new Rectangle(0, 0, 1280, 720), Color.White);
        }
    }
}
