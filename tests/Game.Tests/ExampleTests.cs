/*
 * Drives the example program through the text commands a player types. PlaySingle and ShootAt
 * build those command strings. Tanks finds the live tanks of a team through each Destroyable's
 * Target. WaitFor steps single frames until a condition holds. One test wins a single-player
 * battle and then spends the gold in the shop. The other starts a second example process, feeds it
 * commands on standard input and meets it on a local Photon server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The start as a player uses it: the example's scenes driven by its own commands.
public class ExampleTests : EngineTest
{
	static Destroyable[] Tanks(Team team)
	{
		// Every Destroyable is expected to carry a Target; the team is read from it.
		return Object.FindObjectsOfType<Destroyable>().Where(d => d.GetComponent<Target>().Team == team).ToArray();
	}

	static void ShootAt(Transform target)
	{
		// Screen points share the touch origin at the bottom left; F0 rounds them to whole pixels.
		// After the release, 25 frames give the shot time to land.
		Vector3 p = PlayerControls.Instance.GameCamera.WorldToScreenPoint(target.position);
		Do(string.Format("touch {0:F0} {1:F0}", p.x, p.y), "release", "frames 25");
	}

	static void PlaySingle()
	{
		StartExample();
		Do("frames 60", "click Back", "click Single", "click Play");
	}

	[Fact]
	public void AWonBattleShowsTheFiguresAddsTheGoldWhichTheShopSpends()
	{
		UnityEngine.Random.seed = 1;
		PlaySingle();
		Do("frames 30");
		Transform player = Tanks(Team.Team1)[0].transform;
		// 280 lies (280 − 192) / 108 ≈ 0.8 of the joystick's radius to the right of its centre, so
		// thirty frames of it move the player toward positive x.
		Do("touch 280 144", "frames 30", "release");
		Assert.True(player.position.x > 0.3f);

		// At most 40 shots; the loop stops early once no enemy tank is left.
		for (int i = 0; i < 40 && Tanks(Team.Team2).Length > 0; i++)
			ShootAt(Tanks(Team.Team2)[0].transform);
		Do("frames 10");

		Assert.Equal(new[] { "WinStats" }, ActiveNodes());
		Assert.Equal("Kills 2", Find<UILabel>("KillsLabel").text);
		Assert.StartsWith("Accuracy ", Find<UILabel>("AccuracyLabel").text);
		Assert.True(Player.Gold > 100);
		Assert.Contains("sound: explosion", Printed);

		int gold = Player.Gold;
		Do("click WinMenu", "frames 3", "click Back", "click ShopButton", "frames 2", "click NextPage", "frames 2", "click BuyPU_Health");
		// Buying the health power-up costs 50, shown at once on the shop's gold label.
		Assert.Equal(gold - 50, Player.Gold);
		Assert.Equal((gold - 50).ToString(), Find<UILabel>("ShopGold").text);
	}


	// This process plays the first player; a second example process, fed its commands on standard
	// input, plays the other; both meet on the Photon server stand-in.
	[Fact]
	public void TwoExampleProcessesFightOneBattle()
	{
		PhotonServer server = PhotonServer.Start(0);
		string address = "127.0.0.1:" + server.Port;
		Environment.SetEnvironmentVariable("PHOTON_SERVER", address);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.Environment["PHOTON_SERVER"] = address;
		// A fresh prefs file keeps the second process's saved data apart from this one's.
		start.Environment["PLAYER_PREFS_FILE"] = Path.GetTempFileName();
		Process other = Process.Start(start);
		try
		{
			StartExample();
			Do("frames 60", "click Back", "click Multi");
			WaitFor(() => ActiveNodes().Contains("Multi"));
			Do("click MultiPlay");
			WaitFor(() => PhotonNetwork.inRoom);
			Do("frames 10");
			Assert.NotEqual("", Find<UILabel>("TimerLabel").text);

			// Queued commands: the other process reads them as typed lines and runs them in order.
			foreach (string command in new[] { "frames 60", "click Back", "click Multi", "frames 100", "click MultiPlay", "frames 1000" })
				other.StandardInput.WriteLine(command);
			WaitFor(() => Tanks(Team.Team2).Length == 1);
			Assert.Equal(Scenes.Arena, Application.loadedLevelName);
			Assert.Contains("photon: player #2 joined room room (2/2)", Printed);
			WaitFor(() => ActiveNodes().Contains("GameGUI"));

			for (int i = 0; i < 40 && Tanks(Team.Team2).Length > 0; i++)
				ShootAt(Tanks(Team.Team2)[0].transform);
			WaitFor(() => ActiveNodes().Contains("WinStats"));
			Assert.Equal("Kills 1", Find<UILabel>("KillsLabel").text);

			other.StandardInput.WriteLine("frames 200");
			// Closing its input leaves it no more commands; ReadToEnd waits for its output to end.
			other.StandardInput.Close();
			Assert.Contains("screen: LoseStats", other.StandardOutput.ReadToEnd());
		}
		finally
		{
			if (!other.HasExited)
				other.Kill();
			PhotonNetwork.Disconnect();
			// Two frames let the disconnect go through before the server is stopped.
			Do("frames 2");
			server.Stop();
		}
	}

	static void WaitFor(Func<bool> condition)
	{
		// Gives up after 1000 frames, so the assert below fails instead of hanging.
		for (int i = 0; i < 1000 && !condition(); i++)
			Do("frames 1");
		Assert.True(condition());
	}
}
