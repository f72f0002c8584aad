// Stands in for the Photon server (Photon Cloud / Photon Server): a plain relay on the loopback
// address that holds rooms, players and properties and passes on events between the players of a room.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

/// <summary>
/// The relay. Start(port) binds 127.0.0.1 (port 0 picks a free one, see Port); Run(port) does the
/// same and blocks. Each connection has a reader thread; all state changes happen under one lock.
/// </summary>
public sealed class PhotonServer
{
    sealed class Peer
    {
        public int Id;
        public TcpClient Tcp;
        public NetworkStream Stream;
        public readonly object SendLock = new object();
        public string GameVersion;
        public string Name = "";
        public Hashtable Props = new Hashtable();
        public ServerRoom Room;
        public int Actor;
        public bool Gone;

        public override string ToString()
        {
            return Room != null ? "peer " + Id + " (#" + Actor + " in " + Room.Name + ")" : "peer " + Id;
        }
    }

    sealed class CachedEvent
    {
        public int Actor;
        public byte[] Payload;
    }

    sealed class ServerRoom
    {
        public string Name;
        public string GameVersion;
        public bool Open = true;
        public bool Visible = true;
        public int MaxPlayers;
        public Hashtable Props = new Hashtable();
        public readonly List<Peer> Players = new List<Peer>();
        public readonly List<CachedEvent> Cache = new List<CachedEvent>();
        public int NextActor = 1;

        public int MasterActor
        {
            get
            {
                int master = 0;
                foreach (Peer player in Players)
                {
                    if (master == 0 || player.Actor < master)
                    {
                        master = player.Actor;
                    }
                }
                return master;
            }
        }

        public bool Full
        {
            get { return MaxPlayers > 0 && Players.Count >= MaxPlayers; }
        }
    }

    /// <summary>
    /// The port clients use when PHOTON_SERVER is not set.
    /// </summary>
    public const int DefaultPort = 5055;

    readonly object sync = new object();
    readonly TcpListener listener;
    readonly List<Peer> peers = new List<Peer>();
    readonly List<ServerRoom> rooms = new List<ServerRoom>();
    int nextPeerId = 1;
    volatile bool stopped;

    // Receives one line per notable event (connections, joins, leaves); null for silence.
    readonly Action<string> log;

    /// <summary>
    /// The port listened on (the chosen one when started with port 0).
    /// </summary>
    public int Port { get; private set; }

    PhotonServer(int port, Action<string> log)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.log = log;
    }

    /// <summary>
    /// Starts listening on 127.0.0.1:port (0: any free port) and returns.
    /// </summary>
    public static PhotonServer Start(int port)
    {
        return Start(port, null);
    }

    // Starts listening on 127.0.0.1:port (0: any free port) with a log and returns.
    static PhotonServer Start(int port, Action<string> log)
    {
        PhotonServer server = new PhotonServer(port, log);
        server.listener.Start();
        server.Port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
        Thread accept = new Thread(server.AcceptLoop);
        accept.IsBackground = true;
        accept.Name = "PhotonServer accept";
        accept.Start();
        server.Write("photon server: listening on 127.0.0.1:" + server.Port);
        return server;
    }

    /// <summary>
    /// Starts the server with a log on the console and blocks until Ctrl+C.
    /// </summary>
    public static void Run(int port)
    {
        PhotonServer server = Start(port, Console.WriteLine);
        ManualResetEvent done = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            done.Set();
        };
        done.WaitOne();
        server.Stop();
    }

    /// <summary>
    /// Stops listening and closes every connection.
    /// </summary>
    public void Stop()
    {
        List<Peer> all;
        lock (sync)
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            all = new List<Peer>(peers);
            peers.Clear();
            rooms.Clear();
        }
        listener.Stop();
        foreach (Peer peer in all)
        {
            peer.Gone = true;
            peer.Tcp.Close();
        }
        Write("photon server: stopped");
    }

    void Write(string line)
    {
        if (log != null)
        {
            log(line);
        }
    }

    void AcceptLoop()
    {
        while (!stopped)
        {
            TcpClient tcp;
            try
            {
                tcp = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                break;
            }
            tcp.NoDelay = true;
            Peer peer = new Peer();
            peer.Tcp = tcp;
            peer.Stream = tcp.GetStream();
            lock (sync)
            {
                if (stopped)
                {
                    tcp.Close();
                    break;
                }
                peer.Id = nextPeerId++;
                peers.Add(peer);
            }
            Write("photon server: " + peer + " connected");
            Thread reader = new Thread(() => ReadLoop(peer));
            reader.IsBackground = true;
            reader.Name = "PhotonServer " + peer;
            reader.Start();
        }
    }

    void ReadLoop(Peer peer)
    {
        try
        {
            while (!peer.Gone)
            {
                PhotonMessage message = PhotonWire.ReadFrame(peer.Stream);
                if (message == null)
                {
                    break;
                }
                lock (sync)
                {
                    if (peer.Gone)
                    {
                        break;
                    }
                    Handle(peer, message);
                }
            }
        }
        catch (Exception e)
        {
            if (!peer.Gone)
            {
                Write("photon server: " + peer + " broke: " + e.Message);
            }
        }
        lock (sync)
        {
            Drop(peer);
        }
    }

    /// <summary>
    /// Removes a peer (its connection closed or broke, or it was kicked). Called under the lock.
    /// </summary>
    void Drop(Peer peer)
    {
        if (!peers.Remove(peer))
        {
            return;
        }
        LeaveRoom(peer);
        peer.Gone = true;
        peer.Tcp.Close();
        Write("photon server: " + peer + " disconnected");
    }

    void Send(Peer peer, PhotonOp op, params object[] args)
    {
        if (peer.Gone)
        {
            return;
        }
        byte[] frame = PhotonWire.EncodeFrame(new PhotonMessage(op, args));
        lock (peer.SendLock)
        {
            try
            {
                peer.Stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                // Its reader thread notices the broken connection and drops it.
            }
        }
    }

    void SendToRoom(ServerRoom room, PhotonOp op, params object[] args)
    {
        foreach (Peer player in room.Players)
        {
            Send(player, op, args);
        }
    }

    void Handle(Peer peer, PhotonMessage message)
    {
        switch (message.Op)
        {
            case PhotonOp.Hello:
                peer.GameVersion = message[0] as string ?? "";
                Send(peer, PhotonOp.Welcome);
                break;
            case PhotonOp.JoinRandom:
                HandleJoinRandom(peer, message);
                break;
            case PhotonOp.JoinOrCreate:
                HandleJoinOrCreate(peer, message);
                break;
            case PhotonOp.SetRoomProps:
                if (peer.Room != null && message[0] is Hashtable)
                {
                    peer.Room.Props.Merge((Hashtable)message[0]);
                    SendToRoom(peer.Room, PhotonOp.RoomProps, message[0]);
                }
                break;
            case PhotonOp.SetPlayerProps:
                HandleSetPlayerProps(peer, message);
                break;
            case PhotonOp.SetRoomFlag:
                if (peer.Room != null && message[1] is bool)
                {
                    if ((string)message[0] == "open")
                    {
                        peer.Room.Open = (bool)message[1];
                    }
                    else if ((string)message[0] == "visible")
                    {
                        peer.Room.Visible = (bool)message[1];
                    }
                    SendToRoom(peer.Room, PhotonOp.RoomFlags, peer.Room.Open, peer.Room.Visible);
                }
                break;
            case PhotonOp.Kick:
                HandleKick(peer, message);
                break;
            case PhotonOp.Event:
                HandleEvent(peer, message);
                break;
            default:
                Write("photon server: " + peer + " sent an unknown request " + message.Op);
                break;
        }
    }

    bool CheckHello(Peer peer, PhotonOp request)
    {
        if (peer.GameVersion == null)
        {
            Send(peer, PhotonOp.JoinFailed, (byte)request, "not connected (no Hello yet)");
            return false;
        }
        if (peer.Room != null)
        {
            Send(peer, PhotonOp.JoinFailed, (byte)request, "already in room " + peer.Room.Name);
            return false;
        }
        return true;
    }

    void HandleJoinRandom(Peer peer, PhotonMessage message)
    {
        if (!CheckHello(peer, message.Op))
        {
            return;
        }
        foreach (ServerRoom room in rooms)
        {
            if (room.GameVersion == peer.GameVersion && room.Open && room.Visible && !room.Full)
            {
                Join(peer, room, false, message[0] as string, message[1] as Hashtable);
                return;
            }
        }
        Send(peer, PhotonOp.JoinFailed, (byte)message.Op, "no open room");
    }

    void HandleJoinOrCreate(Peer peer, PhotonMessage message)
    {
        if (!CheckHello(peer, message.Op))
        {
            return;
        }
        string name = message[0] as string;
        if (name == null)
        {
            Send(peer, PhotonOp.JoinFailed, (byte)message.Op, "no room name");
            return;
        }
        ServerRoom room = FindRoom(peer.GameVersion, name);
        if (room != null)
        {
            if (!room.Open)
            {
                Send(peer, PhotonOp.JoinFailed, (byte)message.Op, "room " + name + " is closed");
            }
            else if (room.Full)
            {
                Send(peer, PhotonOp.JoinFailed, (byte)message.Op, "room " + name + " is full");
            }
            else
            {
                Join(peer, room, false, message[4] as string, message[5] as Hashtable);
            }
            return;
        }
        room = new ServerRoom();
        room.Name = name;
        room.GameVersion = peer.GameVersion;
        room.Open = !(message[1] is bool) || (bool)message[1];
        room.Visible = !(message[2] is bool) || (bool)message[2];
        room.MaxPlayers = message[3] is int ? Math.Max(0, (int)message[3]) : 0;
        rooms.Add(room);
        Write("photon server: room " + name + " created (version " + room.GameVersion + ")");
        Join(peer, room, true, message[4] as string, message[5] as Hashtable);
    }

    ServerRoom FindRoom(string gameVersion, string name)
    {
        foreach (ServerRoom room in rooms)
        {
            if (room.GameVersion == gameVersion && room.Name == name)
            {
                return room;
            }
        }
        return null;
    }

    void Join(Peer peer, ServerRoom room, bool created, string playerName, Hashtable playerProps)
    {
        peer.Room = room;
        peer.Actor = room.NextActor++;
        peer.Name = playerName ?? "";
        peer.Props = new Hashtable();
        peer.Props.Merge(playerProps);
        foreach (Peer other in room.Players)
        {
            Send(other, PhotonOp.PlayerJoined, peer.Actor, peer.Name, peer.Props);
        }
        room.Players.Add(peer);
        object[] players = new object[room.Players.Count];
        for (int i = 0; i < players.Length; i++)
        {
            Peer player = room.Players[i];
            players[i] = new object[] { player.Actor, player.Name, player.Props };
        }
        Send(peer, PhotonOp.JoinedRoom, created, room.Name, room.Open, room.Visible, room.MaxPlayers, room.Props,
            peer.Actor, room.MasterActor, players);
        foreach (CachedEvent cached in room.Cache)
        {
            Send(peer, PhotonOp.EventFrom, cached.Actor, cached.Payload);
        }
        Write("photon server: " + peer + " joined (" + room.Players.Count + "/" + room.MaxPlayers + ")");
    }

    void LeaveRoom(Peer peer)
    {
        ServerRoom room = peer.Room;
        if (room == null)
        {
            return;
        }
        room.Players.Remove(peer);
        room.Cache.RemoveAll(cached => cached.Actor == peer.Actor);
        Write("photon server: " + peer + " left");
        peer.Room = null;
        if (room.Players.Count == 0)
        {
            rooms.Remove(room);
            Write("photon server: room " + room.Name + " closed");
            return;
        }
        SendToRoom(room, PhotonOp.PlayerLeft, peer.Actor, room.MasterActor);
    }

    void HandleSetPlayerProps(Peer peer, PhotonMessage message)
    {
        if (peer.Room == null || !(message[0] is int) || !(message[1] is Hashtable))
        {
            return;
        }
        foreach (Peer player in peer.Room.Players)
        {
            if (player.Actor == (int)message[0])
            {
                player.Props.Merge((Hashtable)message[1]);
                SendToRoom(peer.Room, PhotonOp.PlayerProps, player.Actor, message[1]);
                return;
            }
        }
    }

    void HandleKick(Peer peer, PhotonMessage message)
    {
        if (peer.Room == null || !(message[0] is int))
        {
            return;
        }
        if (peer.Actor != peer.Room.MasterActor)
        {
            Write("photon server: " + peer + " may not kick (not the master client)");
            return;
        }
        foreach (Peer player in peer.Room.Players)
        {
            if (player.Actor == (int)message[0])
            {
                Write("photon server: " + player + " kicked by " + peer);
                Drop(player);
                return;
            }
        }
    }

    void HandleEvent(Peer peer, PhotonMessage message)
    {
        ServerRoom room = peer.Room;
        byte[] payload = message[2] as byte[];
        if (room == null || payload == null || !(message[0] is byte))
        {
            return;
        }
        PhotonEventTarget target = (PhotonEventTarget)(byte)message[0];
        // Events can only be added to the room cache here, and a cached event stays until its
        // sender leaves the room. Photon also lets a client remove events from the room cache.
        if (message[1] is bool && (bool)message[1])
        {
            CachedEvent cached = new CachedEvent();
            cached.Actor = peer.Actor;
            cached.Payload = payload;
            room.Cache.Add(cached);
        }
        foreach (Peer player in room.Players)
        {
            if (target == PhotonEventTarget.All || player != peer)
            {
                Send(player, PhotonOp.EventFrom, peer.Actor, payload);
            }
        }
    }
}
