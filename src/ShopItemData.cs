/*
 * Keeps one shop entry's buttons in step with its ShopItem. CheckStatus runs on start, on enable
 * and whenever gold or the item's status changes. It shows the unlock button for available items
 * and the select button for purchased ones, and hides the whole entry when the item is locked. The
 * click handlers buy or select the item, reselect tanks and redraw the shop.
 */
using UnityEngine;

public class ShopItemData : MonoBehaviour {

	public ShopItem shopItem;
	public GameObject unlockButton;
	public GameObject selectButton;
	public UILabel priceLabel;
	
	public bool isTank;

	// Use this for initialization
	void Start () {
		CheckStatus();
		Player.OnGoldChanged += Player_OnGoldChanged;
		shopItem.OnStatusChanged += shopItem_OnStatusChanged;
		priceLabel.text = shopItem.price.ToString ();
	}	

	void shopItem_OnStatusChanged (ShopItem.Status status)
	{
		CheckStatus ();
	}

	void Player_OnGoldChanged ()
	{
		CheckStatus ();
	}

	void OnEnable(){
		CheckStatus ();
	}

	void CheckStatus(){
		HideAllControls ();
		
		switch (shopItem.ItemStatus) {
		case ShopItem.Status.Available :
			ShowAvailable();
			break;
		case ShopItem.Status.Purchased :
			ShowPurchased();
			break;
		case ShopItem.Status.Locked :
			ShowLocked();
			break;
		}
		if(isTank){
			// A selected tank shows the same select button as a purchased one.
			if(Player.SelectedTankId == shopItem.id){
				ShowSelected();
			}
		}
	}

	void ShowAvailable ()
	{
		HideAllControls ();
		SetActive(unlockButton, true);
		// An unaffordable item keeps its unlock button visible at 75% opacity, and the click
		// handler checks gold again before buying.
		if(Player.Gold >= shopItem.price){
			unlockButton.GetComponent<UIWidget>().alpha = 1f;
		}else{
			unlockButton.GetComponent<UIWidget>().alpha = 0.75f;
		}

	}
	void ShowPurchased(){
		HideAllControls ();
		SetActive(selectButton, true);
	}

	void ShowSelected(){
		HideAllControls ();
		SetActive (selectButton, true);
	}

	void ShowLocked ()
	{
		HideAllControls ();
		// Locked hides the entry's own object, not just its buttons.
		SetActive(gameObject, false);
	}

	void HideAllControls ()
	{
		SetActive(unlockButton, false);
		SetActive(selectButton, false);
	}

	private void SetActive(GameObject control, bool active){
		// SetActive is called only when the hierarchy state differs from the request.
		if (control.activeInHierarchy != active) {
			control.SetActive (active);
		}
	}

	void OnDestroy(){
		Player.OnGoldChanged -= Player_OnGoldChanged;
	}

	public void OnUnlockButton_Click(){
		if(Player.Gold >= shopItem.price){
			shopItem.Purchase();
			if(isTank){
				Player.SetSelectedTank(shopItem.id);
			}
			Shop.Instance.Show();
			SoundPlayer.Instance.PlayClick();
		}
	}
	public void OnSelectButton_Click(){
		
		if(isTank){
			Player.SetSelectedTank(shopItem.id);
		}
		Shop.Instance.Show();
		SoundPlayer.Instance.PlayClick();
	}
}
