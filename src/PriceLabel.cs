/*
 * Keeps a UILabel showing a purchase's price: the stored price is copied in on enable, and each
 * price-change event overwrites it.
 */
using UnityEngine;
using Billing;

public class PriceLabel : MonoBehaviour {
    public BillingPurchase billingPurchase;
    UILabel label;

    void Awake()
    {
        label = GetComponent<UILabel>();
        billingPurchase.OnPriceChanged += billingPurchase_OnPriceChanged;
    }

    void billingPurchase_OnPriceChanged (string price)
    {
        label.text = price;
    }
    
    void OnEnable () {
        label.text = billingPurchase.price;
    }

}
