/*
 * Runs the buy-the-game screen. It shows a splash image and the price from PurchasingManager; on
 * confirm it starts a purchase of one fixed product identifier and waits for the completion event.
 * Update returns true with displayindex 0 either when the player declines or once that event has
 * fired. Reset must be called when the screen is shown, to arm a one-second input delay and clear
 * the in-progress flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using static Purchasing.TrialController;

namespace Secret_Santa
{
    public class PurchaseMenu
    {
        /// <summary>
        /// Milliseconds before buttons are read. Input is checked only once this drops below zero.
        /// </summary>
        int KeyDelay;
        bool PurchasingItem;
        bool continueonpurchase;
        bool completed;

        Texture2D SplashText;
        SpriteFont font;

        public bool ContinueOnPurchase
        {
            get { return continueonpurchase; }
            set { continueonpurchase = value; }
        }

        /// <summary>
        /// Loads no content, so Draw needs an instance made with the other constructor.
        /// </summary>
        public PurchaseMenu()
        {

        }

        public PurchaseMenu(ContentManager content)
        {
            LoadContent(content);
        }

        void LoadContent(ContentManager content)
        {
            //load graphics
            SplashText = content.Load<Texture2D>("SantaDash/Menus/purchase");
            PurchasingItem = false;

            font = content.Load<SpriteFont>("SantaDash/Fonts/maingame");

        }

        public bool Update(ref int displayindex,int timems)
        {
            PlayerIndex pad=PlayerIndex.One;

            // completed is set by PurchaseCompleted at some point after the purchase starts. Both
            // flags must be true to leave.
            if (PurchasingItem & completed)
            {
                displayindex = 0;
                return true;
            }
            // After the first expiry KeyDelay is reset to 0, so every later call with a positive
            // timems reads input again.
            KeyDelay -= timems;
            if (KeyDelay < 0)
            {
                KeyDelay = 0;
                KeyboardState keys = Keyboard.GetState();
                if (CheckForButtonPress(Buttons.A, ref pad, Keys.G))//yes
                {
                    // Subscribes before starting the purchase so the completion event is not
                    // missed; the handler unsubscribes itself.
                    PurchasingManager.PurchaseCompleted += PurchaseCompleted;
                    PurchasingManager.MakePurchase("lwcclassicsvol1_unlock");
                    PurchasingItem = true;
                    completed = false; ;
                }
                if (CheckForButtonPress(Buttons.B, ref pad, Keys.R))//no
                {
                    displayindex = 0;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the keyboard key first, then pads One to Four in order, and reports the first pad
        /// holding the button. Keyboard input and no input both report One.
        /// </summary>
        bool CheckForButtonPress(Buttons button, ref PlayerIndex controller, Keys keyboardkey)
        {
            if (Keyboard.GetState().IsKeyDown(keyboardkey))
            {
                controller = PlayerIndex.One;
                return true;
            }


            GamePadState gp;
            gp = GamePad.GetState(PlayerIndex.One);
            if (gp.IsButtonDown(button))
            {
                controller = PlayerIndex.One;
                return true;
            }
            gp = GamePad.GetState(PlayerIndex.Two);
            if (gp.IsButtonDown(button))
            {
                controller = PlayerIndex.Two;
                return true;
            }
            gp = GamePad.GetState(PlayerIndex.Three);
            if (gp.IsButtonDown(button))
            {
                controller = PlayerIndex.Three;
                return true;
            }
            gp = GamePad.GetState(PlayerIndex.Four);
            if (gp.IsButtonDown(button))
            {
                controller = PlayerIndex.Four;
                return true;
            }



            controller = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// Used to draw the purchase screen
        /// </summary>
        /// <param name="spritebatch"></param>
        public void Draw(SpriteBatch spritebatch)
        {
            Rectangle destrect, sourcerect;
            //draw background
            sourcerect = new Rectangle(0, 0, 1280, 720);
            destrect = new Rectangle(0, 0, 1280, 720);
            spritebatch.Draw(SplashText, destrect, sourcerect, Color.White);

            spritebatch.DrawString(font, PurchasingManager.GetPrice("lwcclassicsvol1_unlock") , new Vector2(750, 300), Color.Yellow);

        }

 
        /// <summary>
        /// Ensures that key presses are invalidated when the menu first loads
        /// </summary>
        public void Reset()
        {
            // Does not clear completed; that flag is reset only when a new purchase starts.
            KeyDelay = 1000;
            PurchasingItem = false;
        }

        /// <summary>
        /// Sets completed whatever the complete argument says, so a declined or failed purchase
        /// also ends the screen. It then unsubscribes, so the handler runs once per purchase
        /// started.
        /// </summary>
        void PurchaseCompleted(bool complete)
        {
            completed = true;
            PurchasingManager.PurchaseCompleted -= PurchaseCompleted;
        }
    }
}
