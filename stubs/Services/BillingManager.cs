// Stand-in for the billing plugin's BillingManager: there is no store, so nothing is owned and
// no store event is raised by itself.
namespace Billing
{
    public class BillingManager
    {
        public delegate void BillingEvent();

        private static BillingManager instance;

        public static BillingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BillingManager();
                }
                return instance;
            }
        }

        public event BillingEvent OnAdsRemoved;

#pragma warning disable 0067 // never raised: no store, so purchases are never loaded
        public event BillingEvent OnPurchasesLoaded;
#pragma warning restore 0067

        // For tests only: acts as if the store reported that the remove-ads purchase was bought.
        public void RaiseAdsRemoved()
        {
            if (OnAdsRemoved != null)
            {
                OnAdsRemoved();
            }
        }
    }
}
