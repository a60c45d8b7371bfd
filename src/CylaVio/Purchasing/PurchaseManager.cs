/*
 * Tracks in-app products, their prices and the user's receipts through asynchronous calls to the
 * Ouya purchase facade. Each request stores its task in a field and never waits on it, so DoUpdate
 * must be polled to collect finished tasks. The calls chain in order: items are registered,
 * GetPurchaseList fetches products, and a finished product request triggers a receipts request.
 * MakePurchase starts one purchase, and its success triggers another receipts request. That
 * receipts result is then checked for the pending purchase id to raise PurchaseCompleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ouya.Console.Api;

namespace CylaVio.Purchasing
{
    public class PurchaseManager
    {
        public delegate void PurchaseCompletedDelegate(bool success);
        public event PurchaseCompletedDelegate PurchaseCompleted;
        /// <summary>
        /// Null until the first receipts request completes; until then IsPurchased reports false
        /// for everything.
        /// </summary>
        private IList<Receipt> Receipts;
        private IList<Purchasable> purchaselist;
        private IList<Product> products;
        private Task<IList<Product>> TaskRequestProducts;
        private Task<IList<Receipt>> TaskRequestReceipts;
        private Task<bool> TaskRequestPurchase;
        /// <summary>
        /// Identifier of the purchase in progress, or empty when none; the next receipts result is
        /// checked against it.
        /// </summary>
        private string purchasingid;

        public PurchaseManager()
        {
            purchaselist = new List<Purchasable>();
            purchasingid=string.Empty;
        }

        public void GetReceipts()
        {
            // A receipts request already in flight is not duplicated; DoUpdate clears the field
            // when the request finishes.
            if (TaskRequestReceipts == null)
            {
                TaskRequestReceipts = Activity1.PurchaseFacade.RequestReceiptsAsync();
            }
        }

        public void AddPurchasableItem(string itemname)
        {
            purchaselist.Add(new Purchasable(itemname));
        }


        public void GetPurchaseList()
        {
            // With nothing registered, no product request is made, so prices and purchases stay
            // unavailable.
            if (purchaselist.Count == 0)
            {
                return;
            }
            TaskRequestProducts = Activity1.PurchaseFacade.RequestProductListAsync(purchaselist);
        }

        public string GetPrice(string itemid)
        {
            if (products == null || products.Count == 0)
            {
                return "Finding Price";
            }
            Product p = products.Where(x => x.Identifier == itemid).FirstOrDefault();
            if (p != null)
            {
                // Example: 1999 cents gives 19 and 99, so "$19.99"; 5 cents gives 0 and 5, padded
                // to "$0.05". An unknown id and a list not yet loaded both return the placeholder
                // text.
                int dollars = p.PriceInCents / 100;
                int cents = p.PriceInCents % 100;
                return "$" + dollars.ToString() + "." + cents.ToString("00");
            }
            return "Finding Price";
        }

        public void DoUpdate()
        {
            if (TaskRequestReceipts != null && TaskRequestReceipts.IsCompleted)
            {
                Receipts = TaskRequestReceipts.Result;
                if (purchasingid != string.Empty)
                {
                    bool bFound = false;
                    // PurchaseCompleted(true) is raised once for each receipt that matches the id;
                    // false is raised only when none match.
                    foreach (Receipt r in Receipts)
                    {
                        if (r.Identifier == purchasingid)
                        {
                            bFound = true;
                            if (PurchaseCompleted != null)
                            {
                                PurchaseCompleted(true);
                            }
                        }
                    }
                    if (!bFound)
                    {
                        if (PurchaseCompleted != null)
                        {
                            PurchaseCompleted(false);
                        }
                    }
                    // Clearing the id means receipt requests made for other reasons raise no
                    // further events.
                    purchasingid = string.Empty;
                }
                TaskRequestReceipts.Dispose();
                TaskRequestReceipts = null;
            }
            if (TaskRequestProducts != null && TaskRequestProducts.IsCompleted)
            {
                products = TaskRequestProducts.Result;
                TaskRequestProducts.Dispose();
                TaskRequestProducts = null;

                //Since the purchasable list has been updated also pull our receipts
                GetReceipts();
            }
            if (TaskRequestPurchase != null)
            {
                if (TaskRequestPurchase.IsCompleted)
                {
                    // Task.Result rethrows a fault or cancellation as an exception, so the catch
                    // turns a failed purchase into a false event. A true result defers the success
                    // event until the receipts confirm it.
                    try
                    {
                        bool bPurchased = TaskRequestPurchase.Result;
                        if (bPurchased)
                        {
                            GetReceipts();
                        }
                    }
                    catch
                    {
                        if (PurchaseCompleted != null)
                        {
                            PurchaseCompleted(false);
                        }
                    }
                    TaskRequestPurchase.Dispose();
                    TaskRequestPurchase = null;
                }
                else if (TaskRequestPurchase.IsCanceled)
                {
                    if (PurchaseCompleted != null)
                    {
                        PurchaseCompleted(false);
                    }
                    TaskRequestPurchase.Dispose();
                    TaskRequestPurchase = null;
                }
            }
        }

        public void MakePurchase(string id)
        {
            // Only one purchase runs at a time, and only for an id present in the loaded product
            // list; otherwise the call does nothing.
            if (TaskRequestPurchase == null && products != null)
            {
                foreach (Product p in products)
                {
                    if (p.Identifier == id)
                    {
                        purchasingid = id;
                        TaskRequestPurchase = Activity1.PurchaseFacade.RequestPurchaseAsync(p);
                        break;
                    }
                }
            }
        }

        public bool IsPurchased(string id)
        {
            if (Receipts != null)
            {
                foreach (Receipt r in Receipts)
                {
                    if (r.Identifier == id)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
