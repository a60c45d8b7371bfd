/*
 * Offers an unlock purchase through the purchasing manager reached via Purchasing.TrialController
 * and routes the player onward by the result. Reset restarts the menu music and holds input off
 * for 1000 ms. After that, Update starts a purchase on Space or A, or declines on Enter or B. A
 * purchase subscribes PurchaseComplete to the manager's completion event, and that handler removes
 * itself before acting. ContinueOnPurchase picks the route: when true, success goes to the next
 * level, while failure or declining go to a trial-complete game-over screen at menu index 2. When
 * it is false, every path returns to the main menu.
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
    public class PurchaseMenu
    {

          /// <summary>
          /// Milliseconds before input is read; Reset sets it to 1000, and Update clamps it at 0
          /// once it has run out.
          /// </summary>
          int KeyDelay;
      
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private ContentManager Content;

        /// <summary>
        /// Set while a purchase has been started; cleared by PurchaseComplete and by Reset.
        /// </summary>
        private bool Purchasingitem;

        private bool continueonpurchase;
        /// <summary>
        /// Chooses between going on with the game and returning to the main menu after a purchase
        /// result or a decline.
        /// </summary>
        public bool ContinueOnPurchase
        {
            get
            {
                return continueonpurchase;
            }

            set
            {
                continueonpurchase = value;

            }
        }

        Texture2D SplashText;
        SpriteFont font;

        public PurchaseMenu()
        {

        }


        public PurchaseMenu(GraphicsDeviceManager GDManager, SpriteBatch SBatch, ContentManager ContMan)
        {
            spriteBatch = SBatch;
            graphics = GDManager;
            Content = ContMan;
            LoadContent();
        }
        private void LoadContent()
        {
            SplashText = Content.Load<Texture2D>("Starbeam/MainMenu/purchaseme");
            Purchasingitem = false;

            font = Content.Load<SpriteFont>("SantaDash/Fonts/maingame");
        }

        /// <summary>
        /// Unsubscribes itself first, so a later completion event does not reach it again unless a
        /// new purchase subscribes it.
        /// </summary>
        void PurchaseComplete(bool success)
        {
            Purchasingitem = false;
            Purchasing.TrialController.PurchasingManager.PurchaseCompleted -= new CylaVio.Purchasing.PurchaseManager.PurchaseCompletedDelegate(PurchaseComplete);

            if (ContinueOnPurchase)
            {
                if (!success)
                {
                    Global.GameEnd.SetGameOverDisplay("Trial Mode", "Trial Mode Has Been Completed", Global.PlayerInfo.Score.ToString());
                    Global.DisplayMenuIndex = 2;
                }
                else
                {
                    // Success with ContinueOnPurchase true moves straight on to the next level
                    // instead of showing the game-over screen.
                    Global.LevelOne.GotoNextlevel();
                    
                }
            }
            else
            {

                Global.mainMenu.Reset();
                Global.DisplayMenuIndex = 1;
            }

        }

        public void Update(GameTime gameTime, ContentManager content)
        {
            // Once the delay has run out it stays at 0, so input is read on every later update.
            KeyDelay -= gameTime.ElapsedGameTime.Milliseconds;


            // Check to make sure that we don't select too fast
            if (KeyDelay < 0)
            {
                KeyDelay = 0;

      
                KeyboardState currentkeyboardstate = Keyboard.GetState();
                GamePadState buttonstate = GamePad.GetState(Global.Controller);

           

                // Now check for a button hit
                if (currentkeyboardstate.IsKeyDown(Keys.Space) | buttonstate.IsButtonDown(Buttons.A))
                {



                    // The handler is subscribed before MakePurchase, so it is in place when the
                    // purchase starts. Any exception from either call is caught and ignored.
                    try
                    {
                        Purchasing.TrialController.PurchasingManager.PurchaseCompleted += new CylaVio.Purchasing.PurchaseManager.PurchaseCompletedDelegate(PurchaseComplete);
                        Purchasing.TrialController.PurchasingManager.MakePurchase("lwcclassicsvol1_unlock");
                        Purchasingitem = true;
                    }
                    catch
                    {

                    }

                }

                // Declining takes the same route as a failed purchase.
                if (currentkeyboardstate.IsKeyDown(Keys.Enter) | buttonstate.IsButtonDown(Buttons.B))
                {
                    if (ContinueOnPurchase)
                    {
                        Global.GameEnd.SetGameOverDisplay("Trial Mode", "Trial Mode Has Been Completed", Global.PlayerInfo.Score.ToString());
                        Global.DisplayMenuIndex = 2;
                    }
                    else
                    {

                        Global.mainMenu.Reset();
                        Global.DisplayMenuIndex = 1;
                    }
                }

            }
        }




        // Begin the draw mode
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();


            Rectangle destinationrectangle = new Rectangle(0, 0, 1280, 720);
            Rectangle sectionToDraw = new Rectangle(0, 0, SplashText.Width, SplashText.Height);
            spriteBatch.Draw(SplashText, destinationrectangle, sectionToDraw, Color.White);


            // The price text comes from the manager for the same product id that MakePurchase
            // uses.
            spriteBatch.DrawString(font, Purchasing.TrialController.PurchasingManager.GetPrice("lwcclassicsvol1_unlock"), new Vector2(750, 300), Color.Yellow);


            spriteBatch.End();
        }

    

       
        private void CheckKeyboard()
        {

        }

        public void Reset()
        {
            Global.SoundManager.ChangeBackgroundTrack("mainmenu", Content);
            // 1000 ms keeps the press that opened this screen from buying or declining at once.
            KeyDelay = 1000;
            Global.DisableVibrate();
            Purchasingitem = false;
        }

   
    }
}
