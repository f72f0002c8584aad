/*
 * Represents a shop entry whose status is Purchased, Available or Locked, taken from a saved
 * purchase flag and campaign progress. Each assignment to ItemStatus raises OnStatusChanged.
 * Purchase spends gold, saves the flag and sends an analytics hit. The status is rechecked in
 * Start and whenever Player reports a change of selected tank.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	// статусы
	public enum Status {Purchased, Available, Locked};

	// данные
	public string id;
	public int price;
	/// <summary>
	/// A value of 0 or less means no level requirement; otherwise the item unlocks when
	/// LevelStats.GetLevelStats(1, reqLevel, Campaign) is positive.
	/// </summary>
	public int reqLevel;

	// делегат для внешнего вызова
	public delegate void statusChanged(Status status);
	public event statusChanged OnStatusChanged;

	Status itemStatus;
	public Status ItemStatus
	{
		get { return itemStatus; }
		// The event fires on every assignment, even when the value is unchanged.
		set
		{
			itemStatus = value;
			if (OnStatusChanged != null)
				OnStatusChanged(itemStatus);
		}
	}

	void Awake()
	{
		// Unsubscribed in OnDestroy, so a destroyed item stops receiving tank-change callbacks.
		Player.OnSelectedTankChanged += Player_OnSelectedTankChanged;
	}
	
	void Start()
	{
		// A free item that is not yet owned is bought through Purchase with a price of 0, which
		// saves its flag.
		bool status = Player.GetItemStatusFromId(id);

		// бесплатный итем
		if (price == 0 && !status)
			Purchase();

		else
			CheckStatus();
	}

	void Player_OnSelectedTankChanged()
	{
		CheckStatus();
	}

	// разворачивание кнопок
	void CheckStatus()
	{
		// проверяем статус из PlayerPrefs
		bool status = Player.GetItemStatusFromId(id);

		// куплен
		if (status)
			ItemStatus = Status.Purchased;

		// недоступен
		else if (reqLevel > 0)
		{
			// находим done уровни
			if (LevelStats.GetLevelStats(1, reqLevel, LevelStats.LevelType.Campaign) > 0)
				ItemStatus = Status.Available;
			else
				ItemStatus = Status.Locked;
		}

		// активный
		else
			ItemStatus = Status.Available;
	}

	/// <summary>
	/// CheckStatus runs whether or not SpendGold succeeds, so a refused purchase raises the current
	/// status again.
	/// </summary>
	public void Purchase()
	{
		// снимаем голду, если хватает
		if (Player.SpendGold(price))
		{
			// события для анализа
			if (price > 0)
				SendEvent(id);

			// записываем новый статус в локальный файл
			PlayerPrefsPlus.SetBool(id, true);
		}

		CheckStatus();
	}

	void OnDestroy()
	{
		Player.OnSelectedTankChanged -= Player_OnSelectedTankChanged;
	}

	// аналитика для покупок танков
	void SendEvent(string eventAction)
	{
		// The hit is sent only when an Analytics instance exists; its label is the selected tank
		// id and its value is the price.
		if (Analytics.Instance)
		{
			// запись
			Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
			Analytics.gua.addEventCategory("Purchase");
			Analytics.gua.addEventAction(eventAction);
			Analytics.gua.addScreenName(Application.loadedLevelName);
			Analytics.gua.addEventLabel(Player.SelectedTankId);
			Analytics.gua.addEventValue(price);
			Analytics.gua.sendHit();
		}
	}
}
