// Stands in for PUN's static PhotonNetwork API: connection, rooms, players, instantiation, RPCs and
// serialized views, over one PhotonClient connection to a PhotonServer (or offline, with no server).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    enum State
    {
        Disconnected,
        Connecting,     // TCP connect under way
        Connected,      // TCP up, waiting for Welcome
        Ready,          // on the master server, in the lobby
        Joining,
        InRoom
    }

    // Kinds of event payloads: object[] { kind, ... }.
    const byte EventRpc = 1;            // viewId int, method string, args object[]
    const byte EventInstantiate = 2;    // prefab string, position Vector3, rotation Quaternion, viewIds object[] of int
    const byte EventSerialize = 3;      // then pairs: viewId int, values object[]

    // How many times a second the views owned here are serialized.
    const int SendRateOnSerialize = 10;

    static readonly string DefaultServer = "127.0.0.1:" + PhotonServer.DefaultPort;
    const string OfflineRoomName = "offline room";

    static PhotonClient client;
    static State state;
    static bool offline;
    static string gameVersion;
    static Room currentRoom;
    static int masterActor;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
    static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly Dictionary<int, List<GameObject>> instantiated = new Dictionary<int, List<GameObject>>();
    static readonly HashSet<int> missingViewsReported = new HashSet<int>();
    static readonly List<string> pendingCallbacks = new List<string>();
    static readonly Dictionary<Type, MethodInfo> serializeMethods = new Dictionary<Type, MethodInfo>();
    static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();
    static int lastViewNumber;
    static float serializeTimer;
    static PhotonHandler handler;

    // ---- state ----

    /// <summary>
    /// Offline needs no server: the local player has ID 1, is master client, and rooms are local.
    /// Setting it true sends OnConnectedToMaster.
    /// </summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline)
            {
                return;
            }
            if (value && client != null)
            {
                Debug.LogError("PhotonNetwork.offlineMode can't be set while connected; call Disconnect first");
                return;
            }
            LeaveRoomLocally();
            offline = value;
            localPlayer.ID = value ? 1 : -1;
            if (value)
            {
                EnsureHandler();
                Host.Broadcast("OnConnectedToMaster");
            }
        }
    }

    /// <summary>
    /// While false, received messages stay queued.
    /// </summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    public static bool connected
    {
        get
        {
            EnsureHandlerIfOnline();
            return offline || (client != null && state >= State.Connected);
        }
    }

    public static bool insideLobby
    {
        get { return !offline && client != null && state == State.Ready; }
    }

    public static bool inRoom
    {
        get
        {
            EnsureHandlerIfOnline();
            return currentRoom != null;
        }
    }

    /// <summary>
    /// The room this client is in, or null.
    /// </summary>
    public static Room room
    {
        get
        {
            EnsureHandlerIfOnline();
            return currentRoom;
        }
    }

    /// <summary>
    /// The local player; never null.
    /// </summary>
    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    /// <summary>
    /// The players of the room by ID, the local one included; just the local player outside a room.
    /// </summary>
    public static PhotonPlayer[] playerList
    {
        get
        {
            EnsureHandlerIfOnline();
            if (offline || currentRoom == null)
            {
                return new[] { localPlayer };
            }
            return players.Values.OrderBy(p => p.ID).ToArray();
        }
    }

    public static bool isMasterClient
    {
        get
        {
            EnsureHandlerIfOnline();
            return IsMaster(localPlayer);
        }
    }

    // ---- connection ----

    /// <summary>
    /// Starts connecting to the server named by PHOTON_SERVER ("host:port", default 127.0.0.1:5055) and
    /// returns at once. Ends in OnConnectedToPhoton and then OnJoinedLobby, or in OnFailedToConnectToPhoton.
    /// Rooms are only shared between clients of the same gameVersion.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline)
        {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings in offline mode; set offlineMode false first");
            return false;
        }
        if (client != null)
        {
            Debug.Log("PhotonNetwork.ConnectUsingSettings: already connecting or connected");
            return false;
        }
        string host;
        int port;
        ServerAddress(out host, out port);
        PhotonNetwork.gameVersion = gameVersion ?? string.Empty;
        client = new PhotonClient();
        state = State.Connecting;
        EnsureHandler();
        Debug.Log("photon: connecting to " + host + ":" + port + " (version " + PhotonNetwork.gameVersion + ")");
        client.Connect(host, port);
        return true;
    }

    static void ServerAddress(out string host, out int port)
    {
        string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
        if (string.IsNullOrEmpty(address))
        {
            address = DefaultServer;
        }
        int colon = address.LastIndexOf(':');
        if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out port))
        {
            Debug.LogError("PHOTON_SERVER should be host:port, not '" + address + "'; using " + DefaultServer);
            address = DefaultServer;
            colon = address.LastIndexOf(':');
            port = int.Parse(address.Substring(colon + 1));
        }
        host = address.Substring(0, colon);
    }

    /// <summary>
    /// Closes the connection (or leaves offline mode); OnDisconnectedFromPhoton follows.
    /// </summary>
    public static void Disconnect()
    {
        if (offline)
        {
            offlineMode = false;
            Host.Broadcast("OnDisconnectedFromPhoton");
            return;
        }
        if (client == null)
        {
            return;
        }
        client.Close();
        client = null;
        state = State.Disconnected;
        LeaveRoomLocally();
        Host.Print("photon: disconnected");
        EnsureHandler();
        pendingCallbacks.Add("OnDisconnectedFromPhoton");
    }

    /// <summary>
    /// Master client only: the server disconnects that player.
    /// </summary>
    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (offline || state != State.InRoom || kickPlayer == null)
        {
            Debug.LogError("PhotonNetwork.CloseConnection needs a player and a room online");
            return false;
        }
        if (!isMasterClient)
        {
            Debug.LogError("PhotonNetwork.CloseConnection: only the master client may close connections");
            return false;
        }
        // The kick is a request to the server here, which then drops the player. In PUN, the
        // master client raises an event aimed at that player, and the kicked client disconnects
        // itself.
        return client.Send(PhotonOp.Kick, kickPlayer.ID);
    }

    // ---- rooms ----

    /// <summary>
    /// Joins an open, visible room with space; OnJoinedRoom or OnPhotonRandomJoinFailed follows.
    /// </summary>
    public static bool JoinRandomRoom()
    {
        if (offline)
        {
            return JoinOfflineRoom(OfflineRoomName, null, false);
        }
        if (!CanJoin("JoinRandomRoom"))
        {
            return false;
        }
        state = State.Joining;
        return client.Send(PhotonOp.JoinRandom, localPlayer.name, localPlayer.customProperties);
    }

    /// <summary>
    /// Joins the named room, creating it when there is none; OnJoinedRoom (after OnCreatedRoom when
    /// created) or OnPhotonJoinRoomFailed follow.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (roomName == null)
        {
            Debug.LogError("PhotonNetwork.JoinOrCreateRoom needs a room name");
            return false;
        }
        RoomOptions options = roomOptions ?? new RoomOptions();
        if (offline)
        {
            return JoinOfflineRoom(roomName, options, true);
        }
        if (!CanJoin("JoinOrCreateRoom"))
        {
            return false;
        }
        state = State.Joining;
        return client.Send(PhotonOp.JoinOrCreate, roomName, options.isOpen, options.isVisible, options.maxPlayers,
            localPlayer.name, localPlayer.customProperties);
    }

    static bool CanJoin(string what)
    {
        if (client == null || state != State.Ready)
        {
            Debug.LogError("PhotonNetwork." + what + ": not ready (" + (client == null ? "not connected" : state.ToString()) + ")");
            return false;
        }
        EnsureHandler();
        return true;
    }

    static bool JoinOfflineRoom(string roomName, RoomOptions options, bool created)
    {
        if (currentRoom != null)
        {
            Debug.LogError("PhotonNetwork: already in room " + currentRoom.name);
            return false;
        }
        if (options == null)
        {
            options = new RoomOptions();
        }
        currentRoom = new Room(roomName, options.isOpen, options.isVisible, options.maxPlayers, null);
        if (created)
        {
            Host.Broadcast("OnCreatedRoom");
        }
        Host.Broadcast("OnJoinedRoom");
        return true;
    }

    // Forgets the room and destroys the objects instantiated through the network.
    static void LeaveRoomLocally()
    {
        foreach (List<GameObject> objects in instantiated.Values)
        {
            foreach (GameObject go in objects)
            {
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
        }
        instantiated.Clear();
        missingViewsReported.Clear();
        currentRoom = null;
        players.Clear();
        masterActor = 0;
        localPlayer.ID = offline ? 1 : -1;
        serializeTimer = 0;
    }

    internal static int PlayerCount(Room r)
    {
        if (r != currentRoom)
        {
            return 0;
        }
        return offline ? 1 : players.Count;
    }

    internal static bool IsMaster(PhotonPlayer p)
    {
        if (offline)
        {
            return p.isLocal;
        }
        return currentRoom != null && p.ID == masterActor;
    }

    internal static PhotonPlayer PlayerForOwner(int ownerId)
    {
        PhotonPlayer p;
        if (!offline && currentRoom != null && players.TryGetValue(ownerId, out p))
        {
            return p;
        }
        return ownerId == localPlayer.ID ? localPlayer : null;
    }

    // A player named on the wire: the room's object for that ID, or a stand-alone one if it left.
    internal static PhotonPlayer PlayerForWire(int id)
    {
        PhotonPlayer p;
        if (id == localPlayer.ID)
        {
            return localPlayer;
        }
        if (players.TryGetValue(id, out p))
        {
            return p;
        }
        return new PhotonPlayer(false, id, string.Empty);
    }

    internal static void SendRoomFlag(Room r, string flag, bool value)
    {
        if (!offline && r == currentRoom && state == State.InRoom)
        {
            client.Send(PhotonOp.SetRoomFlag, flag, value);
        }
    }

    internal static void SetRoomProperties(Room r, Hashtable changes)
    {
        if (changes == null)
        {
            return;
        }
        r.customProperties.Merge(changes);
        if (offline)
        {
            Host.Broadcast("OnPhotonCustomRoomPropertiesChanged", changes);
        }
        else if (r == currentRoom && state == State.InRoom)
        {
            client.Send(PhotonOp.SetRoomProps, changes);
        }
    }

    internal static void SetPlayerProperties(PhotonPlayer p, Hashtable changes)
    {
        if (changes == null)
        {
            return;
        }
        p.customProperties.Merge(changes);
        if (offline)
        {
            Host.Broadcast("OnPhotonPlayerPropertiesChanged", (object)new object[] { p, changes });
        }
        else if (state == State.InRoom && (p.isLocal || players.ContainsKey(p.ID)))
        {
            client.Send(PhotonOp.SetPlayerProps, p.ID, changes);
        }
    }

    // ---- views and instantiation ----

    /// <summary>
    /// A view id owned by the local player: actor * 1000 + a number not in use.
    /// </summary>
    public static int AllocateViewID()
    {
        int owner = Math.Max(localPlayer.ID, 0);
        for (int tries = 0; tries < 999; tries++)
        {
            lastViewNumber = lastViewNumber % 999 + 1;
            int id = owner * 1000 + lastViewNumber;
            if (FindView(id) == null)
            {
                return id;
            }
        }
        // When the 999 numbers of an owner are all taken, this stub logs an error and returns 0.
        // PUN's AllocateViewID throws an exception in that case.
        Debug.LogError("PhotonNetwork.AllocateViewID: no free view id for owner " + owner);
        return 0;
    }

    /// <summary>
    /// Clones the prefab Resources.Load(prefabName) with fresh view ids owned by the local player, and
    /// (online) has every other player of the room, and those who join later, make the same clone.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // The group argument is never read in this stub. In PUN it names the interest group that
        // the instantiation event is sent in.
        if (!offline && state != State.InRoom)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + "): not in a room");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab at Resources path '" + prefabName + "'");
            return null;
        }
        EnsureHandler();
        int count = prefab.GetComponentsInChildren<PhotonView>().Length;
        int[] ids = new int[count];
        for (int i = 0; i < count; i++)
        {
            ids[i] = AllocateViewID();
        }
        if (offline)
        {
            return Host.Instantiate(prefab, position, rotation, clone => AssignViewIds(clone, ids));
        }
        object[] idList = ids.Cast<object>().ToArray();
        SendEvent(PhotonEventTarget.Others, true, new object[] { EventInstantiate, prefabName, position, rotation, idList });
        GameObject made = Host.Instantiate(prefab, position, rotation, clone => AssignViewIds(clone, ids));
        Track(localPlayer.ID, made);
        return made;
    }

    static void AssignViewIds(GameObject clone, int[] ids)
    {
        PhotonView[] cloneViews = clone.GetComponentsInChildren<PhotonView>();
        if (cloneViews.Length != ids.Length)
        {
            Debug.LogError("PhotonNetwork: " + clone.name + " has " + cloneViews.Length + " PhotonViews, " + ids.Length + " view ids came");
        }
        for (int i = 0; i < cloneViews.Length && i < ids.Length; i++)
        {
            cloneViews[i].viewID = ids[i];
        }
    }

    static void Track(int actor, GameObject go)
    {
        List<GameObject> list;
        if (!instantiated.TryGetValue(actor, out list))
        {
            list = new List<GameObject>();
            instantiated[actor] = list;
        }
        list.Add(go);
    }

    internal static void RegisterView(PhotonView view, int oldId)
    {
        PhotonView known;
        if (oldId != 0 && views.TryGetValue(oldId, out known) && ReferenceEquals(known, view))
        {
            views.Remove(oldId);
        }
        if (view.viewID == 0)
        {
            return;
        }
        if (views.TryGetValue(view.viewID, out known) && known != null && !ReferenceEquals(known, view))
        {
            Debug.LogError("PhotonNetwork: view id " + view.viewID + " is used twice (" + known.name + ", " + view.name + ")");
        }
        views[view.viewID] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView known;
        if (views.TryGetValue(view.viewID, out known) && ReferenceEquals(known, view))
        {
            views.Remove(view.viewID);
        }
    }

    static PhotonView FindView(int id)
    {
        PhotonView view;
        if (!views.TryGetValue(id, out view))
        {
            return null;
        }
        if (view == null)
        {
            views.Remove(id);
            return null;
        }
        return view;
    }

    // ---- RPCs ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] args)
    {
        if (args == null)
        {
            args = new object[0];
        }
        if (offline)
        {
            InvokeRpc(view, methodName, args);
            return;
        }
        if (state != State.InRoom)
        {
            Debug.LogError("PhotonView.RPC(" + methodName + "): not in a room");
            return;
        }
        object[] payload = { EventRpc, view.viewID, methodName, args };
        // Only AllViaServer is told apart here. Every other target, including Others, MasterClient
        // and the buffered ones, goes to all other players, unbuffered, and also runs at once on
        // this client. In PUN, Others skips the local client, MasterClient reaches only the
        // master, and the buffered targets are cached in the room.
        if (target == PhotonTargets.AllViaServer)
        {
            SendEvent(PhotonEventTarget.All, false, payload);
        }
        else if (SendEvent(PhotonEventTarget.Others, false, payload))
        {
            InvokeRpc(view, methodName, args);
        }
    }

    // Encodes and sends an event; false (with an error logged) when a value can't cross the wire.
    static bool SendEvent(PhotonEventTarget target, bool cache, object[] payload)
    {
        byte[] data;
        try
        {
            data = PhotonWire.Encode(payload);
        }
        catch (ArgumentException e)
        {
            Debug.LogError("PhotonNetwork: " + e.Message);
            return false;
        }
        client.Send(PhotonOp.Event, (byte)target, cache, data);
        return true;
    }

    static void InvokeRpc(PhotonView view, string methodName, object[] args)
    {
        bool found = false;
        foreach (MonoBehaviour component in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo method in RpcMethods(component.GetType(), methodName))
            {
                object[] call = MatchArguments(method, args);
                if (call == null)
                {
                    continue;
                }
                found = true;
                try
                {
                    method.Invoke(component, call);
                }
                catch (TargetInvocationException e)
                {
                    Host.Exceptions.Add(e.InnerException);
                    Debug.LogError("RPC " + component.GetType().Name + "." + methodName + ": " + e.InnerException);
                }
                break;
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonNetwork: no [RPC] method " + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name))
                + ") on " + view.gameObject.name + " (view " + view.viewID + ")");
        }
    }

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        MethodInfo[] found;
        if (rpcMethods.TryGetValue((type, name), out found))
        {
            return found;
        }
        List<MethodInfo> list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && m.IsDefined(typeof(RPC), true))
                {
                    list.Add(m);
                }
            }
        }
        found = list.ToArray();
        rpcMethods[(type, name)] = found;
        return found;
    }

    // The call's arguments if they fit the method (with a trailing PhotonMessageInfo when it has one); else null.
    static object[] MatchArguments(MethodInfo method, object[] args)
    {
        ParameterInfo[] parameters = method.GetParameters();
        bool withInfo = parameters.Length == args.Length + 1 && parameters[parameters.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (parameters.Length != args.Length && !withInfo)
        {
            return null;
        }
        object[] call = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            object arg = args[i];
            if (arg == null)
            {
                if (type.IsValueType)
                {
                    return null;
                }
            }
            else if (!type.IsInstanceOfType(arg))
            {
                return null;
            }
            call[i] = arg;
        }
        if (withInfo)
        {
            // The info is made with its parameterless constructor, so nothing about the call
            // reaches the method. In PUN the PhotonMessageInfo carries the sender, the timestamp
            // and the view.
            call[parameters.Length - 1] = new PhotonMessageInfo();
        }
        return call;
    }

    // ---- the frame pump ----

    static void EnsureHandlerIfOnline()
    {
        if (client != null)
        {
            EnsureHandler();
        }
    }

    static void EnsureHandler()
    {
        if (handler == null)
        {
            // Built like a scene object, so it wakes up whether or not a build is under way.
            Host.Build(() =>
            {
                GameObject go = new GameObject("PhotonMono");
                Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<PhotonHandler>();
            });
        }
    }

    /// <summary>
    /// Applies queued messages and sends serialized views; called once a frame by PhotonHandler.
    /// </summary>
    internal static void Pump()
    {
        if (pendingCallbacks.Count > 0)
        {
            string[] callbacks = pendingCallbacks.ToArray();
            pendingCallbacks.Clear();
            foreach (string callback in callbacks)
            {
                Host.Broadcast(callback);
            }
        }
        while (isMessageQueueRunning && client != null)
        {
            PhotonClient current = client;
            PhotonMessage message;
            if (!current.TryReceive(out message))
            {
                break;
            }
            try
            {
                Apply(message);
            }
            catch (Exception e)
            {
                Debug.LogError("PhotonNetwork: applying " + message + " failed: " + e);
            }
        }
        SerializeViews();
    }

    static void Apply(PhotonMessage m)
    {
        switch (m.Op)
        {
            case PhotonOp.StatusConnected:
                state = State.Connected;
                client.Send(PhotonOp.Hello, gameVersion);
                Host.Broadcast("OnConnectedToPhoton");
                break;
            case PhotonOp.StatusConnectFailed:
                Host.Print("photon: could not connect to " + client.Address + " (" + m[0] + ")");
                client = null;
                state = State.Disconnected;
                Host.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                break;
            case PhotonOp.StatusClosed:
                Host.Print("photon: connection to " + client.Address + " lost (" + m[0] + ")");
                client.Close();
                client = null;
                state = State.Disconnected;
                LeaveRoomLocally();
                Host.Broadcast("OnConnectionFail", DisconnectCause.DisconnectByServer);
                Host.Broadcast("OnDisconnectedFromPhoton");
                break;
            case PhotonOp.Welcome:
                state = State.Ready;
                Host.Print("photon: connected to " + client.Address);
                // Online, this stub always reports joining the lobby and never sends
                // OnConnectedToMaster. In PUN, when autoJoinLobby is false, OnConnectedToMaster
                // comes instead and the client stays out of the lobby.
                Host.Broadcast("OnJoinedLobby");
                break;
            case PhotonOp.JoinedRoom:
                if (state == State.Joining)
                {
                    JoinedRoom(m);
                }
                break;
            case PhotonOp.JoinFailed:
                if (state == State.Joining)
                {
                    state = State.Ready;
                    PhotonOp request = (PhotonOp)(byte)m[0];
                    Debug.Log("photon: " + request + " failed: " + m[1]);
                    Host.Broadcast(request == PhotonOp.JoinRandom ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed");
                }
                break;
            default:
                if (state == State.InRoom)
                {
                    ApplyRoomMessage(m);
                }
                break;
        }
    }

    static void JoinedRoom(PhotonMessage m)
    {
        bool created = (bool)m[0];
        players.Clear();
        missingViewsReported.Clear();
        localPlayer.ID = (int)m[6];
        masterActor = (int)m[7];
        players[localPlayer.ID] = localPlayer;
        foreach (object entry in (object[])m[8])
        {
            object[] fields = (object[])entry;
            int actor = (int)fields[0];
            if (actor != localPlayer.ID)
            {
                PhotonPlayer other = new PhotonPlayer(false, actor, fields[1] as string);
                other.customProperties.Merge(fields[2] as Hashtable);
                players[actor] = other;
            }
        }
        currentRoom = new Room((string)m[1], (bool)m[2], (bool)m[3], (int)m[4], m[5] as Hashtable);
        state = State.InRoom;
        Host.Print("photon: joined room " + currentRoom.name + " " + Occupancy());
        if (created)
        {
            Host.Broadcast("OnCreatedRoom");
        }
        Host.Broadcast("OnJoinedRoom");
    }

    static string Occupancy()
    {
        return currentRoom.maxPlayers > 0 ? "(" + players.Count + "/" + currentRoom.maxPlayers + ")" : "(" + players.Count + ")";
    }

    static void ApplyRoomMessage(PhotonMessage m)
    {
        switch (m.Op)
        {
            case PhotonOp.PlayerJoined:
            {
                PhotonPlayer joined = new PhotonPlayer(false, (int)m[0], m[1] as string);
                joined.customProperties.Merge(m[2] as Hashtable);
                players[joined.ID] = joined;
                Host.Print("photon: player " + joined + " joined room " + currentRoom.name + " " + Occupancy());
                Host.Broadcast("OnPhotonPlayerConnected", joined);
                break;
            }
            case PhotonOp.PlayerLeft:
            {
                int actor = (int)m[0];
                PhotonPlayer left;
                if (!players.TryGetValue(actor, out left))
                {
                    break;
                }
                players.Remove(actor);
                List<GameObject> objects;
                // The leaving player's network-instantiated objects are always destroyed here. In
                // PUN this happens only while automatic cleanup of player objects is on, which the
                // room's cleanupCacheOnLeave option controls.
                if (instantiated.TryGetValue(actor, out objects))
                {
                    foreach (GameObject go in objects)
                    {
                        if (go != null)
                        {
                            Object.Destroy(go);
                        }
                    }
                    instantiated.Remove(actor);
                }
                int oldMaster = masterActor;
                masterActor = (int)m[1];
                Host.Print("photon: player " + left + " left room " + currentRoom.name + " " + Occupancy());
                Host.Broadcast("OnPhotonPlayerDisconnected", left);
                PhotonPlayer master;
                if (masterActor != oldMaster && players.TryGetValue(masterActor, out master))
                {
                    Host.Broadcast("OnMasterClientSwitched", master);
                }
                break;
            }
            case PhotonOp.RoomProps:
            {
                Hashtable changes = (Hashtable)m[0];
                currentRoom.customProperties.Merge(changes);
                Host.Broadcast("OnPhotonCustomRoomPropertiesChanged", changes);
                break;
            }
            case PhotonOp.PlayerProps:
            {
                PhotonPlayer target;
                if (players.TryGetValue((int)m[0], out target))
                {
                    Hashtable changes = (Hashtable)m[1];
                    target.customProperties.Merge(changes);
                    Host.Broadcast("OnPhotonPlayerPropertiesChanged", (object)new object[] { target, changes });
                }
                break;
            }
            case PhotonOp.RoomFlags:
                currentRoom.SetFlags((bool)m[0], (bool)m[1]);
                break;
            case PhotonOp.EventFrom:
                ApplyEvent((int)m[0], (byte[])m[1]);
                break;
            default:
                Debug.Log("photon: unexpected message " + m);
                break;
        }
    }

    static void ApplyEvent(int senderActor, byte[] data)
    {
        object[] payload = (object[])PhotonWire.Decode(data);
        switch ((byte)payload[0])
        {
            case EventRpc:
            {
                int viewId = (int)payload[1];
                PhotonView view = FindView(viewId);
                if (view == null)
                {
                    Debug.LogError("PhotonNetwork: RPC " + payload[2] + " for view " + viewId + ", which does not exist here; dropped");
                    return;
                }
                InvokeRpc(view, (string)payload[2], (object[])payload[3] ?? new object[0]);
                break;
            }
            case EventInstantiate:
                RemoteInstantiate(senderActor, (string)payload[1], (Vector3)payload[2], (Quaternion)payload[3], (object[])payload[4]);
                break;
            case EventSerialize:
                for (int i = 1; i + 1 < payload.Length; i += 2)
                {
                    int viewId = (int)payload[i];
                    PhotonView view = FindView(viewId);
                    if (view == null)
                    {
                        // Once per view: updates keep coming ten times a second.
                        if (missingViewsReported.Add(viewId))
                        {
                            Debug.LogError("PhotonNetwork: serialized data for view " + viewId + ", which does not exist here; dropped");
                        }
                        continue;
                    }
                    CallSerialize(view, new PhotonStream(false, (object[])payload[i + 1]));
                }
                break;
        }
    }

    static void RemoteInstantiate(int actor, string prefabName, Vector3 position, Quaternion rotation, object[] idList)
    {
        int[] ids = idList.Select(id => (int)id).ToArray();
        foreach (int id in ids)
        {
            if (FindView(id) != null)
            {
                Debug.LogError("PhotonNetwork: instantiation of " + prefabName + " with view id " + id + ", which exists here; dropped");
                return;
            }
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork: no prefab at Resources path '" + prefabName + "' (instantiated by player " + actor + ")");
            return;
        }
        Track(actor, Host.Instantiate(prefab, position, rotation, clone => AssignViewIds(clone, ids)));
    }

    // ---- serialized views ----

    static void SerializeViews()
    {
        if (offline || state != State.InRoom)
        {
            serializeTimer = 0;
            return;
        }
        serializeTimer += Time.unscaledDeltaTime;
        if (serializeTimer < 1f / SendRateOnSerialize)
        {
            return;
        }
        serializeTimer = 0;
        if (players.Count < 2)
        {
            return;
        }
        List<object> payload = new List<object> { EventSerialize };
        foreach (PhotonView view in views.Values.ToArray())
        {
            // Every active view owned here is serialized at the same rate, whatever its
            // synchronization setting. PUN skips views whose synchronization is Off and handles
            // the unreliable and delta-compressed modes differently.
            if (view == null || !view.isMine || !view.gameObject.activeInHierarchy)
            {
                continue;
            }
            PhotonStream stream = new PhotonStream(true, null);
            CallSerialize(view, stream);
            object[] values = stream.ToArray();
            if (values.Length > 0)
            {
                payload.Add(view.viewID);
                payload.Add(values);
            }
        }
        if (payload.Count > 1)
        {
            SendEvent(PhotonEventTarget.Others, false, payload.ToArray());
        }
    }

    static void CallSerialize(PhotonView view, PhotonStream stream)
    {
        // Every MonoBehaviour on the view's object that has OnPhotonSerializeView is called here.
        // PUN calls it only on the components listed as the view's observed components.
        foreach (MonoBehaviour component in view.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = SerializeMethod(component.GetType());
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(component, new object[] { stream, new PhotonMessageInfo() });
            }
            catch (TargetInvocationException e)
            {
                Host.Exceptions.Add(e.InnerException);
                Debug.LogError(component.GetType().Name + ".OnPhotonSerializeView: " + e.InnerException);
            }
        }
    }

    static MethodInfo SerializeMethod(Type type)
    {
        MethodInfo found;
        if (serializeMethods.TryGetValue(type, out found))
        {
            return found;
        }
        Type[] signature = { typeof(PhotonStream), typeof(PhotonMessageInfo) };
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
        {
            found = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, signature, null);
        }
        serializeMethods[type] = found;
        return found;
    }
}
