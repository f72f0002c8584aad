// The start. Unity would load the scenes and feed the touch screen; this does that and no more: it
// registers the scenes (Scenes), loads the main menu, runs frames for the commands read from standard
// input, and prints what a player would see. With --server it runs the Photon server stand-in.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	static string screen = "";
	static string scene = "";

	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "--server")
		{
			string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
			PhotonServer.Run(string.IsNullOrEmpty(address) ? PhotonServer.DefaultPort : int.Parse(address.Split(':')[1]));
			return 0;
		}
		Start();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			Command(line);
		return 0;
	}

	public static void Start()
	{
		Scenes.Register();
		Application.LoadLevel(Scenes.MainMenu);
		Host.Step();
		Frames(1);
	}

	// Input commands take effect in the next frame, which they run.
	public static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0])
		{
			case "frames":
				Frames(int.Parse(words[1]));
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Frames(1);
				break;
			case "axis":
				Host.SetAxis(words[1], Number(words[2]));
				Frames(1);
				break;
			case "touch":
				Host.Touch(Number(words[1]), Number(words[2]));
				Frames(1);
				break;
			case "drag":
				Host.Drag(Number(words[1]), Number(words[2]));
				Frames(1);
				break;
			case "release":
				Host.ReleaseTouches();
				Frames(1);
				break;
			case "click":
				Click(words[1]);
				Report();
				Frames(1);
				break;
			case "show":
				Show();
				break;
			case "quit":
				Application.Quit();
				Frames(1);
				break;
			default:
				Host.Print("commands: frames N | key Escape | axis NAME VALUE | touch X Y | drag X Y | release | click NAME | show | quit");
				break;
		}
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Host.QuitRequested; i++)
		{
			// Unless offline, frames keep to the clock, so that the network's messages come in between them.
			if (!PhotonNetwork.offlineMode)
				System.Threading.Thread.Sleep((int)(Host.FrameTime * 1000));
			Host.Step();
			Report();
		}
	}

	// Prints the scene and the screens when they change.
	static void Report()
	{
		if (scene != Application.loadedLevelName)
		{
			scene = Application.loadedLevelName;
			Host.Print("scene: " + scene);
		}
		string now = Screen();
		if (now != screen)
		{
			screen = now;
			Host.Print("screen: " + screen);
		}
	}

	static string Screen()
	{
		string nodes = string.Join(", ", Object.FindObjectsOfType<MenuNode>().Where(n => n.CurrentState == MenuState.Active).Select(n => n.name));
		GameObject loading = LoadingScreens.Instance.screen;
		return loading != null && loading.activeInHierarchy ? nodes + " (loading)" : nodes;
	}

	// An NGUI click reaches a button that is on screen and whose collider is on.
	static void Click(string name)
	{
		UIEventTrigger trigger = Object.FindObjectsOfType<UIEventTrigger>().FirstOrDefault(t => t.name == name);
		Collider collider = trigger != null ? trigger.GetComponent<Collider>() : null;
		if (trigger == null || (collider != null && !collider.enabled))
			Host.Print(name + " can't be clicked now");
		else
			trigger.OnClick();
	}

	static void Show()
	{
		Host.Print("screen: " + Screen());
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.text != ""))
			Host.Print("  " + label.name + ": " + label.text);
		PlayerControls controls = PlayerControls.Instance;
		if (controls == null)
			return;
		foreach (Destroyable tank in Object.FindObjectsOfType<Destroyable>())
			Host.Print(string.Format("  tank {0} ({1}) hp {2}/{3} at {4}", tank.name, tank.GetComponent<Target>().Team,
				tank.HpCurrent, tank.HpMax, OnScreen(controls, tank.transform)));
		foreach (DropController drop in Object.FindObjectsOfType<DropController>())
			Host.Print(string.Format("  {0} {1} at {2}", drop.dropType, drop.value, OnScreen(controls, drop.transform)));
	}

	static string OnScreen(PlayerControls controls, Transform target)
	{
		Vector3 p = controls.GameCamera.WorldToScreenPoint(target.position);
		return string.Format(CultureInfo.InvariantCulture, "{0:F0} {1:F0}", p.x, p.y);
	}
}
