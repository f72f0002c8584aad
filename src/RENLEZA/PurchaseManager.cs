/*
 * Keeps a persistent PurchaseManager singleton and buys items with gold. A successful
 * Player.SpendGold saves the item id as an owned flag and raises OnPurchaseCompleted, which
 * AdsSettings watches for the ads-removal product.
 */
using UnityEngine;

namespace RENLEZA
{
    public class PurchaseManager : MonoBehaviour
    {
        public delegate void purchaseEvent(string id);
        public event purchaseEvent OnPurchaseCompleted;

        private static PurchaseManager _instance;


        public static PurchaseManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(PurchaseManager)) as PurchaseManager;
                }
                return _instance;
            }
        }

        void Awake()
        {

            // A second instance is neither registered nor destroyed; the static property keeps the
            // first one, and only that one survives scene loads.
            if (_instance == null || _instance == this)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
               
            }
        }


        /// <summary>
        /// Ownership is recorded and the event raised only if Player.SpendGold succeeds. A price of zero
        /// still records and raises, but skips SendEvent.
        /// </summary>
        public void Purchase(string id, int price)
        {
            if (Player.SpendGold(price))
            {
                if (price > 0)
                {
                    SendEvent(id, price);
                }
                // The flag is keyed by the item id itself, so item ids must not clash with other
                // saved keys.
                PlayerPrefsPlus.SetBool(id, true);

                if (OnPurchaseCompleted != null)
                {
                    OnPurchaseCompleted(id);
                }
            }
        }

        void SendEvent(string eventAction, int price)
        {
        }


    }
}
