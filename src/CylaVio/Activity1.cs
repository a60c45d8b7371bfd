using Android.App;
using Android.OS;
using Ouya.Console.Api;

namespace CylaVio
{
    /// <summary>
    /// The app's activity: the console starts the app here. It opens the billing service, hands
    /// the asset manager to the games and runs the launcher.
    /// </summary>
    public class Activity1 : Activity
    {
        public static PurchaseFacade PurchaseFacade;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            PurchaseFacade = new PurchaseFacade();
            Torrinix.Global.Assets = Assets;
            MasterMenu game = new MasterMenu();
            game.Run();
        }
    }
}
