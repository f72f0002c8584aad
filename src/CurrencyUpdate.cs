/*
 * Shows the player's gold in a label, setting it once at start and again each time the
 * gold-changed event fires.
 */
using UnityEngine;

public class CurrencyUpdate : MonoBehaviour {
    public UILabel goldLabel;
    public UILabel diamondsLabel;

    void Start() {
        Player.OnGoldChanged += Player_OnGoldChanged;
        UpdateValues();
    }

    void Player_OnGoldChanged() {
        UpdateValues();
    }

    void UpdateValues() {
        goldLabel.text = Player.Gold.ToString();
    }

    void OnDestroy() {
        // Unsubscribing here stops the event from calling into this component after it is
        // destroyed.
        Player.OnGoldChanged -= Player_OnGoldChanged;
    }
}
