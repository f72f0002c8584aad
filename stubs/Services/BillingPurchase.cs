// Stand-in for the billing plugin's BillingPurchase: there is no store, so the price is what the scene
// sets and never changes.
using UnityEngine;

namespace Billing
{
    public class BillingPurchase : MonoBehaviour
    {
        public delegate void PriceChanged(string price);

        public string price;

#pragma warning disable 0067 // never raised: without a store the price does not change
        public event PriceChanged OnPriceChanged;
#pragma warning restore 0067
    }
}
