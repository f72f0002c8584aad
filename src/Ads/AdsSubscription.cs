/*
 * Subscribes to the billing manager's purchases-loaded event in Awake with a handler whose body is
 * empty.
 */
using Billing;
using System;
using UnityEngine;

namespace Ads
{
    public class AdsSubscription : MonoBehaviour
    {
        const string ADS_SUBSCRIPTION = "AsdSubscription";

        private DateTime subscriptionExpiry;

        private void Awake()
        {
            BillingManager.Instance.OnPurchasesLoaded += Instance_OnPurchasesLoaded;
        }

        private void Instance_OnPurchasesLoaded()
        {
        }

       
    }
}
