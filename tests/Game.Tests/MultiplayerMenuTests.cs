/*
 * Runs the multiplayer screens against a local Photon server started on a free port. Its address
 * reaches the game through PHOTON_SERVER before the example starts. Other players are raw
 * PhotonClient connections: Join says hello and joins the room, and Expect waits for each awaited
 * reply. WaitFor sleeps 10 ms between frames so socket traffic can arrive, up to 1000 steps.
 * Dispose disconnects and steps frames before stopping the server and clearing the network state
 * that PhotonNetwork keeps statically across tests.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The multiplayer screens against the Photon server stand-in on the loopback address; other players are raw clients.
public class MultiplayerMenuTests : EngineTest
{
	PhotonServer server;

	public override void Dispose()
	{
		PhotonNetwork.Disconnect();
		// Short sleeps between frames let the disconnect reach the server before it stops.
		for (int i = 0; i < 3; i++)
		{
			Thread.Sleep(10);
			Frames(1);
		}
		// PhotonNetwork is static, so the queue flag and this player's isSpectator property would
		// otherwise carry into the next test.
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.player.customProperties.Remove("isSpectator");
		if (server != null)
			server.Stop();
		Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
		base.Dispose();
	}

	void StartServer()
	{
		// Port 0 lets the system choose a free port, read back through Port.
		server = PhotonServer.Start(0);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + server.Port);
	}

	static void WaitFor(Func<bool> condition)
	{
		for (int i = 0; i < 1000 && !condition(); i++)
		{
			Thread.Sleep(10);
			Frames(1);
		}
		Assert.True(condition());
	}

	static bool Showing(string node)
	{
		return ActiveNodes().SequenceEqual(new[] { node });
	}

	static void ToMultiScreen()
	{
		StartExample();
		Do("frames 60", "click Back", "click Multi");
		WaitFor(() => PhotonNetwork.insideLobby && Showing("Multi"));
	}

	// This player waits in a room for three: two players and a spectator.
	static void WaitInARoomForThree()
	{
		ToMultiScreen();
		MultiplayerConnection.instance.maxPlayers = 3;
		Do("click MultiPlay");
		WaitFor(() => PhotonNetwork.inRoom);
	}

	// Another player: connects, says hello with the game's version and joins the room, made for two when there is none.
	static PhotonClient Join(int port, string name, bool spectator)
	{
		PhotonClient client = new PhotonClient();
		client.Connect("127.0.0.1", port);
		Expect(client, PhotonOp.StatusConnected);
		client.Send(PhotonOp.Hello, "1.0");
		Expect(client, PhotonOp.Welcome);
		Hashtable props = new Hashtable();
		if (spectator)
			props.Add("isSpectator", "True");
		client.Send(PhotonOp.JoinOrCreate, "room", true, true, 2, name, props);
		Expect(client, PhotonOp.JoinedRoom);
		return client;
	}

	static PhotonMessage Expect(PhotonClient client, PhotonOp op)
	{
		PhotonMessage message;
		int count = 0;
		// Other messages are skipped, up to 100, each awaited for 3000 ms. A timeout gives null,
		// and then the Op compared below is null, so the assert fails.
		do
			message = client.Receive(3000);
		while (message != null && message.Op != op && ++count < 100);
		Assert.Equal(op, message?.Op);
		return message;
	}

	// First nothing listens; then a server takes the connection and drops it before answering.
	[Fact]
	public void WithoutAnAnsweringServerTheConnectionFailsAndBackReturnsToTheMainScreen()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Taking a free port and stopping at once leaves nothing listening there, so the
		// connection is refused.
		listener.Stop();
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);
		StartExample();
		Do("frames 60", "click Back", "click Multi");
		WaitFor(() => Showing("ConnectionFailed"));
		Assert.Contains(Printed, p => p.StartsWith("photon: could not connect"));
		Do("key Escape");
		Assert.Equal(new[] { "Main" }, ActiveNodes());

		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		try
		{
			Do("frames 20", "click Multi");
			WaitFor(() => PhotonNetwork.connected && Showing("Connecting"));
			// This listener accepts and closes straight away, so the game is connected but never
			// answered.
			listener.AcceptTcpClient().Close();
		}
		finally
		{
			listener.Stop();
		}
		WaitFor(() => Showing("ConnectionFailed"));
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void BackWhileConnectingLeavesASinglePlayerGameOffline()
	{
		// Started but never accepting, this listener lets the connection open yet sends nothing,
		// so the game stays on Connecting.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		try
		{
			StartExample();
			Do("frames 60", "click Back", "click Multi");
			WaitFor(() => PhotonNetwork.connected && Showing("Connecting"));
			Do("key Escape", "frames 20", "click Single", "click Play", "frames 5");
			Assert.True(PhotonNetwork.offlineMode);
			Assert.Equal(new[] { "GameGUI" }, ActiveNodes());
		}
		finally
		{
			silent.Stop();
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BackOrDoubleBackFromTheMultiScreenDisconnects(bool twice)
	{
		StartServer();
		ToMultiScreen();
		Assert.Equal(GameType.MultiPlayer, LevelLoadingController.Instance.GameType);

		Host.PressKey(KeyCode.Escape);
		Frames(1);
		if (twice)
		{
			Host.PressKey(KeyCode.Escape);
			Frames(3);
		}
		Assert.False(PhotonNetwork.connected);
		Assert.Contains("photon: disconnected", Printed);
		Assert.Equal(new[] { twice ? "Exit" : "Main" }, ActiveNodes());
	}

	// On a main menu loaded again, as after a battle; the first one's screen hears no more of the countdown.
	[Fact]
	public void TheWaitingScreenCountsUntilASecondPlayerComesThenCountsDownToTheArena()
	{
		StartServer();
		StartExample();
		// The screen of the first main-menu load; ToMultiScreen starts the example again, and a
		// second one is made.
		WaitingPlayersMenu first = Object.FindObjectOfType<WaitingPlayersMenu>();
		ToMultiScreen();
		Do("click MultiPlay");
		WaitFor(() => PhotonNetwork.inRoom);
		Assert.Equal(new[] { "Waiting" }, ActiveNodes());
		// 3250 frames of 0.02 s make 65 s, so the timer reads between 1:05 and 1:09.
		Frames(3250);
		Assert.Matches("^1:0[5-9]$", Find<UILabel>("TimerLabel").text);
		Assert.True(PhotonNetwork.room.GetAliveStatus());

		using (PhotonClient bob = Join(server.Port, "bob", false))
		{
			WaitFor(() => Find<UILabel>("WaitingLabel").text == "Starting!");
			Assert.Equal("Waiting for players", first.waitingLabel.text);
			Assert.DoesNotContain(Object.FindObjectsOfType<UILabel>(), l => l.name == "TimerLabel");
			// Starting closes the room, and Escape no longer leaves the waiting screen.
			Assert.False(PhotonNetwork.room.open);
			Do("key Escape");
			Assert.Equal(new[] { "Waiting" }, ActiveNodes());

			PhotonNetwork.room.SetAliveStatus(false);
			Assert.False(PhotonNetwork.room.GetAliveStatus());
			PhotonMessage props;
			do
				props = Expect(bob, PhotonOp.RoomProps);
			while (!((Hashtable)props[0]).ContainsKey("isAlive"));
			Assert.Equal("False", ((Hashtable)props[0])["isAlive"]);

			WaitFor(() => Application.loadedLevelName == Scenes.Arena);
		}
	}

	[Fact]
	public void TheMasterTurnsASecondSpectatorAwayAndStartsWhenThePlayersAreIn()
	{
		StartServer();
		WaitInARoomForThree();
		MultiplayerManager manager = MultiplayerManager.instance;
		Assert.False(manager.WillBeKicked());

		using (PhotonClient first = Join(server.Port, "first", true))
		using (PhotonClient second = Join(server.Port, "second", true))
		{
			// With a room for three and one spectator in, the second spectator is disconnected and
			// the room keeps two.
			WaitFor(() => !second.IsConnected && PhotonNetwork.playerList.Length == 2);
			Assert.True(first.IsConnected);
			Assert.False(manager.WillBeKicked());
			PhotonNetwork.player.SetCustomProperties(new Hashtable { { "isSpectator", "True" } });
			// Marking this player a spectator would make two spectators, so it would be kicked;
			// the mark is taken back at once.
			Assert.True(manager.WillBeKicked());
			PhotonNetwork.player.SetCustomProperties(new Hashtable { { "isSpectator", "False" } });
			Assert.NotEqual("Starting!", Find<UILabel>("WaitingLabel").text);

			using (PhotonClient player = Join(server.Port, "player", false))
			{
				WaitFor(() => Find<UILabel>("WaitingLabel").text == "Starting!");
				Assert.True(manager.WillBeKicked());
			}
		}
	}

	[Fact]
	public void ASpectatorWhoFillsTheRoomStartsTheGame()
	{
		StartServer();
		WaitInARoomForThree();

		using (PhotonClient player = Join(server.Port, "player", false))
		{
			WaitFor(() => PhotonNetwork.playerList.Length == 2);
			Assert.NotEqual("Starting!", Find<UILabel>("WaitingLabel").text);
			using (PhotonClient spectator = Join(server.Port, "spectator", true))
				WaitFor(() => Find<UILabel>("WaitingLabel").text == "Starting!");
		}
	}

	// The master is another player, who keeps the room open: joining it, this one fills it and stays.
	[Fact]
	public void APlayerWhoFillsAnOpenRoomIsNotTurnedAway()
	{
		StartServer();
		using (PhotonClient master = Join(server.Port, "master", false))
		{
			ToMultiScreen();
			Do("click MultiPlay");
			WaitFor(() => PhotonNetwork.playerList.Length == 2);
			// The room made by the other client stays open after this player fills it, and this
			// player is not kicked.
			Assert.True(PhotonNetwork.room.open);
			Assert.False(MultiplayerManager.instance.WillBeKicked());
		}
	}
}
