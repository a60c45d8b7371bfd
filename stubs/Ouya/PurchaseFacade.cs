// Stand-in for the console's billing service (Ouya.Console.Api): the store that lists products,
// keeps receipts and takes purchases. It answers unpaid: it offers no product and holds no
// receipt until a test's own call adds one, and it refuses every purchase.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ouya.Console.Api
{
    public class Purchasable
    {
        readonly string identifier;

        public Purchasable(string identifier)
        {
            this.identifier = identifier;
        }

        internal string Identifier { get { return identifier; } }
    }

    public class Product
    {
        public string Identifier { get; set; }
        public int PriceInCents { get; set; }
    }

    public class Receipt
    {
        public string Identifier { get; set; }
    }

    public class PurchaseFacade
    {
        public List<Product> Products { get; } = new List<Product>();
        public List<Receipt> Receipts { get; } = new List<Receipt>();

        public Task<IList<Product>> RequestProductListAsync(IList<Purchasable> purchasables)
        {
            IList<Product> listed = Products.Where(p => purchasables.Any(x => x.Identifier == p.Identifier)).ToList();
            return Task.FromResult(listed);
        }

        public Task<IList<Receipt>> RequestReceiptsAsync()
        {
            IList<Receipt> receipts = Receipts.ToList();
            return Task.FromResult(receipts);
        }

        // The console's purchase dialog is never accepted here: the request ends cancelled.
        public Task<bool> RequestPurchaseAsync(Product product)
        {
            return Task.FromCanceled<bool>(new CancellationToken(true));
        }
    }
}
