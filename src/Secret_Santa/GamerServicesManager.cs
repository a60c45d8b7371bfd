/*
 * Holds default per-player display names and forwards trial-mode queries and purchase requests to
 * Purchasing.TrialController; the game argument is not kept.
 */
using System;
using Microsoft.Xna.Framework;

namespace Secret_Santa
{
    public class GamerServicesManager
    {
        private string[] playernames;

        public GamerServicesManager(SecretSantaGame game)
        {
            // Four slots, filled so that index 0 reads "Player 1" through index 3 reading "Player
            // 4".
            playernames = new string[4]; 

            for (int looper = 0; looper < playernames.Length; looper++)
            {
                playernames[looper] = "Player " + (looper + 1).ToString();
            }
        }
        
        public bool IsTrialMode
        {
            get { return Purchasing.TrialController.IsTrialMode; }
        }

        public bool EnterTrialMode
        {
            set
            {
            }
        }

        public string[] PlayerNames
        {
            get { return playernames; }
        }

        public bool IsGuideVisible
        {
            get { return false; }
        }

        private void MessageClosed(IAsyncResult result)
        {
            //unused blank message event
        }

        public void ShowPurchase(PlayerIndex player)
        {
            // The player argument is ignored; every call requests the same fixed product
            // identifier.
            Purchasing.TrialController.PurchasingManager.MakePurchase("lwcclassicsvol1_unlock");
        }
    }
}
