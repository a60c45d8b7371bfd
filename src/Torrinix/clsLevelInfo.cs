/*
 * Shows a level briefing. Draw stretches a 1024 by 576 region of the background to 1280 by 720,
 * then calls the DrawText and DrawBuilding hooks, which do nothing here and are meant for
 * subclasses. SetupGraphics must run before Draw to supply the sprite batch and load the
 * background. Update returns true when Enter, X or A is down, but only after KeyDelay has counted
 * down from 1000 ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
    public class clsLevelInfo
    {
        public GraphicsDeviceManager Graphics;
        public SpriteBatch spriteBatch;
        public Texture2D Background;
        public Texture2D Building;
        public ContentManager Content;
        public int KeyDelay;

        public virtual void DrawText()
        {
        }
        public virtual void DrawBuilding()
        {
        }

        public clsLevelInfo()
        {
            KeyDelay = 1000;
        }

        public void SetupGraphics(GraphicsDeviceManager graphics, SpriteBatch spritebatch, ContentManager content, string backgroundImage)
        {
            Graphics = graphics;
            spriteBatch = spritebatch;
            Content = content;
            Background = Content.Load<Texture2D>(backgroundImage);
        }

        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle Destrect = new Rectangle(0, 0, 1280, 720);
            Rectangle backgroundSize = new Rectangle(0,0, 1024, 576);

            spriteBatch.Draw(Background, Destrect, backgroundSize,  Color.White);

            // The hooks run between Begin and End, so overrides draw into the same open batch
            // without calling Begin again.
            DrawText();
            DrawBuilding();
             spriteBatch.End();
        }

        public bool Update(int gametime)
        {

            if (KeyDelay > 0)
            {
                KeyDelay -= gametime;
                if (KeyDelay < 0)
                {
                    // Clamped to exactly 0, because the key check below only runs at zero.
                    KeyDelay = 0;
                }
            }
            if (KeyDelay == 0)
            {
                KeyboardState keyboardState;
                GamePadState gamepad;
                keyboardState = Keyboard.GetState();

                gamepad = GamePad.GetState(Global.Controller);


                 if (keyboardState.IsKeyDown(Keys.Enter) || gamepad.IsButtonDown(Buttons.X) || gamepad.IsButtonDown(Buttons.A))
                    return true;
                
               

                
               
            }
            return false;
        }

    }
}
