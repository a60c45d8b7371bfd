/*
 * Holds one shared PurchaseManager and decides trial mode by whether the unlock item has a
 * receipt. Initialise registers that item and requests the product list. Receipts arrive only
 * after the manager's DoUpdate is polled, so trial mode holds until then. A null manager reports
 * full mode.
 */
using CylaVio.Purchasing;

namespace Purchasing
{
    static public class TrialController
    {
        static private PurchaseManager purchasemanager = new PurchaseManager();

        static public PurchaseManager PurchasingManager
        {
            set
            { purchasemanager = value; }
            get
            { return purchasemanager; }
        }

        static public bool IsTrialMode
        {
            get
            {
                if (purchasemanager != null)
                {
                    return !purchasemanager.IsPurchased("lwcclassicsvol1_unlock");
                }
                return false;
            }
        }

        static public void Initialise()
        {
            purchasemanager.AddPurchasableItem("lwcclassicsvol1_unlock");
            purchasemanager.GetPurchaseList();
        }
    }
}
