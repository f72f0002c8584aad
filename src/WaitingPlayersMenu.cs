/*
 * Shows how long the player has waited for other players. Activation starts an unscaled timer
 * shown in timerLabel. The start countdown stops the timer, swaps the text to startingString,
 * hides the timer and locks back navigation until the node goes inactive.
 */
using UnityEngine;

public class WaitingPlayersMenu : NodeEvents 
{
	public UILabel waitingLabel;
	public UILabel timerLabel;
	
	public string waitingString;
	public string startingString;

	bool isWaiting = false;
	float waitingTimer = 0;
	
	protected override void Awake()
	{
		base.Awake();
		
		MultiplayerConnection.instance.OnStartGameCountdown += MultiplayerConnection_OnStartGameCountdown;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Looked up without MultiplayerConnection.instance, which would make one while the game shuts down.
		MultiplayerConnection connection = FindObjectOfType<MultiplayerConnection>();
		if (connection != null)
			connection.OnStartGameCountdown -= MultiplayerConnection_OnStartGameCountdown;
	}
	
	void MultiplayerConnection_OnStartGameCountdown()
	{
		isWaiting = false;
		waitingTimer = 0;
		
		waitingLabel.text = startingString;
		timerLabel.gameObject.SetActive(false);
		Menu.Instance.EnableBack(false);
	}
	
	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();
		
		isWaiting = true;
		waitingTimer = 0;
		
		timerLabel.gameObject.SetActive(true);
	}
	
	protected override void OnCurrent_I()
	{
		base.OnCurrent_I();
		
		isWaiting = false;
		waitingTimer = 0;

		Menu.Instance.EnableBack(true);
	}
	
	protected override void Update()
	{
		if (isWaiting)
		{
			waitingTimer += Time.unscaledDeltaTime;
			
			// Casting truncates to whole seconds.
			timerLabel.text = GetTimeString((int)waitingTimer);
		}
	}
	
	
	/// <summary>
	/// Formats seconds as m:ss, or as ss under a minute: 75 gives "1:15", 65 gives "1:05", and 5
	/// gives "05".
	/// </summary>
	string GetTimeString(int timer)
	{
		int minutes = 0;
		
		// Minutes have no padding, so 600 seconds gives "10:00".
		while(timer>=60)
		{
			timer-=60;
			minutes++;
		}
		
		string minutesString = string.Empty;
		
		if (minutes > 0)
		{
			minutesString += minutes+":";
		}
		
		if (timer < 10)
			minutesString+="0";
		
		minutesString+=timer;
		
		return minutesString;
	}
}
