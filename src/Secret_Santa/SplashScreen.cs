/*
 * Shows a logo image stretched to 1280x720 for a set number of milliseconds, then asks for screen
 * 8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Secret_Santa
{
    public class SplashScreen
    {
        Texture2D background;
        int timer;

        public SplashScreen(int showfortimems,ContentManager content)
        {
            timer = showfortimems;

            background = content.Load<Texture2D>("SantaDash/Menus/lwclogo");
        }

        /// <summary>
        /// Ends only once timer goes below zero, so reaching exactly zero waits one more call. For
        /// example, 3000 ms at 16 ms per call ends on call 188.
        /// </summary>
        public bool Update(int timems,ref int displayindex)
        {
            timer -= timems;
            if (timer < 0)
            {
                timer = 0;
                displayindex = 8;
                return true;
            }
            return false;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            Rectangle sourcerect = new Rectangle(0, 0, background.Width, background.Height);
            Rectangle destrect = new Rectangle(0, 0, 1280, 720);
            spritebatch.Draw(background, destrect, sourcerect, Color.White);
        }


    }
}
