// Stand-in for the Photon networking library (PUN) and its game server: in-process, plain.
// One local client talks to a server that lives in this process; other players are names the
// host adds with PhotonNetwork.AddRemotePlayer (they never send anything themselves).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    /// <summary>A MonoBehaviour with the view of its object and the network callbacks (no-op).</summary>
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}

public enum CloudRegionCode { eu, us, asia, jp, au, usw, sa, cae, kr, @in, none }

public enum DisconnectCause { DisconnectByServer, DisconnectByClientTimeout, ExceptionOnConnect, InternalReceiveException, MaxCcuReached, InvalidRegion, InvalidAuthentication }

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

/// <summary>
/// This stub has five of PUN's targets; PUN also has AllBuffered and AllViaServer.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient, OthersBuffered, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby { }

public struct PhotonMessageInfo { }

/// <summary>What OnPhotonSerializeView writes to or reads from.</summary>
public class PhotonStream
{
    readonly List<object> data;
    int readIndex;
    public bool isWriting { get; private set; }

    public PhotonStream(bool write, object[] incoming)
    {
        isWriting = write;
        data = incoming == null ? new List<object>() : new List<object>(incoming);
    }

    public void SendNext(object value) { data.Add(value); }
    public object ReceiveNext() { return data[readIndex++]; }
    public object[] ToArray() { return data.ToArray(); }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string name { get { return NickName; } set { NickName = value; } }
    public bool IsLocal { get; private set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    public PhotonPlayer(bool isLocal, int id, string nickName)
    {
        IsLocal = isLocal;
        ID = id;
        NickName = nickName;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    /// <summary>Merges the keys in; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        foreach (var pair in propertiesToSet)
        {
            if (pair.Value == null) CustomProperties.Remove(pair.Key);
            else CustomProperties[pair.Key] = pair.Value;
        }
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

/// <summary>A room on the server (or the one-player offline room). MaxPlayers 0 means no limit.</summary>
public class Room
{
    public string Name { get; private set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public byte MaxPlayers { get; set; }

    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal CloudRegionCode region;
    internal int nextActorID = 1;
    internal readonly List<BufferedRpc> buffered = new List<BufferedRpc>();

    internal Room(string name, byte maxPlayers, CloudRegionCode region)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        this.region = region;
        IsOpen = true;
        IsVisible = true;
    }

    internal bool IsFull { get { return MaxPlayers != 0 && players.Count >= MaxPlayers; } }

    internal void Add(PhotonPlayer player)
    {
        player.ID = nextActorID++;
        players.Add(player);
        if (master == null) master = player;
    }

    /// <summary>Removes the player and its buffered calls; a leaving master hands over to the lowest ID.</summary>
    internal bool Remove(PhotonPlayer player)
    {
        players.Remove(player);
        buffered.RemoveAll(b => b.sender == player);
        if (master != player) return false;
        master = players.OrderBy(p => p.ID).FirstOrDefault();
        return master != null;
    }
}

internal class BufferedRpc
{
    public PhotonPlayer sender;
    public int viewID;
    public string method;
    public object[] args;
}

/// <summary>The client's peer; only the region it connected to is read.</summary>
public class NetworkingPeer
{
    public CloudRegionCode CloudRegion { get; internal set; } = CloudRegionCode.none;
}

public class PhotonView : MonoBehaviour
{
    PhotonPlayer instantiatedBy;
    public int viewID;

    /// <summary>The player who instantiated it; a view placed in a scene belongs to the master client.</summary>
    public PhotonPlayer owner
    {
        get { return instantiatedBy ?? PhotonNetwork.masterClient; }
        internal set { instantiatedBy = value; }
    }

    /// <summary>Offline everything is mine; an owned view is mine when I own it; a scene view when I am master.</summary>
    public bool isMine
    {
        get
        {
            if (PhotonNetwork.offlineMode) return true;
            if (instantiatedBy != null) return instantiatedBy == PhotonNetwork.player;
            return PhotonNetwork.isMasterClient;
        }
    }

    void Awake()
    {
        if (viewID == 0) viewID = PhotonNetwork.NextViewID();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }

    /// <summary>Runs the [PunRPC] method of that name on every component of this object.</summary>
    internal void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (var component in gameObject.GetComponents<MonoBehaviour>())
        {
            if (component == null) continue;
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Fits(m, args));
                if (method == null) continue;
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
                found = true;
                break;
            }
        }
        if (!found)
            Debug.Log("PhotonView " + viewID + " has no method \"" + methodName + "\" marked with [PunRPC] taking " + args.Length + " argument(s).");
    }

    static bool Fits(MethodInfo method, object[] args)
    {
        var parameters = method.GetParameters();
        if (parameters.Length != args.Length) return false;
        for (int i = 0; i < args.Length; i++)
        {
            var type = parameters[i].ParameterType;
            if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }
}

public static class PhotonGameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

public static class PhotonNetwork
{
    enum State { Disconnected, Connecting, ConnectedToMaster, Joining, Joined, Leaving }

    // client side
    static State state;
    static bool offline;
    static Room current;
    static CloudRegionCode? overrideRegion;
    static int ticket;       // bumped to cancel a pending server answer
    static int nextViewID;
    static int nextRoomNumber;

    // server side: the rooms of every region
    static readonly List<Room> serverRooms = new List<Room>();

    public static NetworkingPeer networkingPeer { get; private set; }
    public static PhotonPlayer player { get; private set; }

    /// <summary>
    /// This is stored but never read in this stub; in PUN it makes clients load the scene the
    /// master client loads.
    /// </summary>
    public static bool automaticallySyncScene;
    public static PhotonLogLevel logLevel;
    public static float BackgroundTimeout;

    static PhotonNetwork() { Reset(); }

    // ---------------------------------------------------------------- stand-in-only calls

    /// <summary>Back to the start state: no connection, no rooms on the server, a fresh local player.</summary>
    public static void Reset()
    {
        state = State.Disconnected;
        offline = false;
        current = null;
        overrideRegion = null;
        ticket++;
        nextViewID = 0;
        nextRoomNumber = 0;
        serverRooms.Clear();
        networkingPeer = new NetworkingPeer();
        player = new PhotonPlayer(true, -1, string.Empty);
        automaticallySyncScene = false;
        logLevel = PhotonLogLevel.ErrorsOnly;
        BackgroundTimeout = 60f;
    }

    /// <summary>Another player. In an online room: joins it (false when it is closed or full).
    /// Otherwise: hosts a new open room on the server, in this client's region, as its master.</summary>
    public static bool AddRemotePlayer(string name)
    {
        var peer = new PhotonPlayer(false, -1, name);
        if (current != null)
        {
            if (offline || state != State.Joined || !current.IsOpen || current.IsFull) return false;
            current.Add(peer);
            Callback(b => b.OnPhotonPlayerConnected(peer));
            return true;
        }
        var room = new Room(NewRoomName(), 4, state >= State.ConnectedToMaster ? networkingPeer.CloudRegion : ChosenRegion());
        room.Add(peer);
        serverRooms.Add(room);
        return true;
    }

    /// <summary>The named other player leaves its room (this client's first). False when no such player.</summary>
    public static bool RemoveRemotePlayer(string name)
    {
        var rooms = new List<Room>();
        if (current != null) rooms.Add(current);
        rooms.AddRange(serverRooms.Where(r => r != current));
        foreach (var room in rooms)
        {
            var peer = room.players.Where(p => !p.IsLocal && p.NickName == name).OrderBy(p => p.ID).FirstOrDefault();
            if (peer == null) continue;
            bool switched = room.Remove(peer);
            if (room.players.Count == 0) serverRooms.Remove(room);
            if (room == current && state == State.Joined)
            {
                Callback(b => b.OnPhotonPlayerDisconnected(peer));
                if (switched) Callback(b => b.OnMasterClientSwitched(room.master));
            }
            return true;
        }
        return false;
    }

    // ---------------------------------------------------------------- state

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value)
            {
                if (state != State.Disconnected)
                {
                    Debug.Log("PhotonNetwork: can't start offline mode while connected.");
                    return;
                }
                offline = true;
                Callback(b => b.OnConnectedToMaster());
            }
            else
            {
                Disconnect();
            }
        }
    }

    public static bool connected { get { return offline || state >= State.ConnectedToMaster; } }
    public static bool inRoom { get { return current != null && (offline || state == State.Joined); } }
    public static Room room { get { return current; } }
    public static bool isMasterClient { get { return offline || (current != null && current.master == player); } }
    public static PhotonPlayer masterClient { get { return current != null ? current.master : (offline ? player : null); } }

    public static PhotonPlayer[] playerList
    {
        get { return current != null ? current.players.OrderBy(p => p.ID).ToArray() : new[] { player }; }
    }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    /// <summary>The round trip to the server in ms: it is in this process, so none.</summary>
    public static int GetPing() { return 0; }

    // ---------------------------------------------------------------- connection

    public static bool OverrideBestCloudServer(CloudRegionCode region)
    {
        overrideRegion = region;
        return true;
    }

    /// <summary>Connects on the next frame, in the overridden region (eu when none).</summary>
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        // gameVersion is ignored in this stub, so any version reaches the same rooms; PUN keeps
        // players with different game versions apart.
        if (offline || state != State.Disconnected) return false;
        state = State.Connecting;
        Later(() =>
        {
            networkingPeer.CloudRegion = ChosenRegion();
            state = State.ConnectedToMaster;
            Callback(b => b.OnConnectedToMaster());
        });
        return true;
    }

    /// <summary>Ends the connection at once (leaving any room, pending answers dropped); leaves offline mode.</summary>
    public static void Disconnect()
    {
        ticket++;
        if (offline)
        {
            offline = false;
            current = null;
            player.ID = -1;
        }
        else
        {
            if (state == State.Disconnected) return;
            if (current != null) LeaveServerRoom();
            state = State.Disconnected;
        }
        Callback(b => b.OnDisconnectedFromPhoton());
    }

    // ---------------------------------------------------------------- rooms

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // Only MaxPlayers is taken from the options; the custom room properties and the lobby are
        // ignored, whereas PUN stores them with the room.
        byte maxPlayers = roomOptions != null ? roomOptions.MaxPlayers : (byte)0;
        if (offline)
        {
            if (current != null) return false;
            EnterOfflineRoom(roomName, maxPlayers);
            Callback(b => b.OnCreatedRoom());
            Callback(b => b.OnJoinedRoom());
            return true;
        }
        if (state != State.ConnectedToMaster) return false;
        state = State.Joining;
        Later(() =>
        {
            var region = networkingPeer.CloudRegion;
            if (roomName != null && serverRooms.Any(r => r.region == region && r.Name == roomName))
            {
                state = State.ConnectedToMaster;
                Callback(b => b.OnPhotonCreateRoomFailed(new object[] { (short)32766, "A game with the specified id already exist." }));
                return;
            }
            var created = new Room(roomName ?? NewRoomName(), maxPlayers, region);
            serverRooms.Add(created);
            Enter(created);
            Callback(b => b.OnCreatedRoom());
            Callback(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (offline)
        {
            if (current != null) return false;
            EnterOfflineRoom(roomName, 0);
            Callback(b => b.OnJoinedRoom());
            return true;
        }
        if (state != State.ConnectedToMaster) return false;
        state = State.Joining;
        Later(() =>
        {
            var found = serverRooms.FirstOrDefault(r => r.region == networkingPeer.CloudRegion && r.Name == roomName);
            if (found == null || !found.IsOpen || found.IsFull)
            {
                state = State.ConnectedToMaster;
                string message = found == null ? "Game does not exist" : (found.IsOpen ? "Game full" : "Game closed");
                short code = found == null ? (short)32758 : (short)32765;
                Callback(b => b.OnPhotonJoinRoomFailed(new object[] { code, message }));
                return;
            }
            Enter(found);
            Callback(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (offline)
        {
            if (current != null) return false;
            EnterOfflineRoom(null, 0);
            Callback(b => b.OnJoinedRoom());
            return true;
        }
        if (state != State.ConnectedToMaster) return false;
        state = State.Joining;
        Later(() =>
        {
            var found = serverRooms.FirstOrDefault(r => r.region == networkingPeer.CloudRegion && r.IsOpen && r.IsVisible && !r.IsFull);
            if (found == null)
            {
                state = State.ConnectedToMaster;
                Callback(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
                return;
            }
            Enter(found);
            Callback(b => b.OnJoinedRoom());
        });
        return true;
    }

    /// <summary>Offline: leaves at once. Online: inRoom is false at once, the room is left on the next frame.</summary>
    public static bool LeaveRoom()
    {
        if (offline)
        {
            if (current == null) return false;
            current = null;
            player.ID = -1;
            Callback(b => b.OnLeftRoom());
            return true;
        }
        if (state != State.Joined) return false;
        state = State.Leaving;
        Later(() =>
        {
            LeaveServerRoom();
            state = State.ConnectedToMaster;
            Callback(b => b.OnLeftRoom());
        });
        return true;
    }

    // ---------------------------------------------------------------- objects and calls

    /// <summary>Clones the Resources prefab; its views belong to the local player before it wakes.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // The group argument is ignored in this stub; in PUN it chooses the interest group the
        // instantiation is sent in.
        if (!inRoom)
        {
            Debug.Log("PhotonNetwork.Instantiate(" + prefabName + ") failed: not in a room.");
            return null;
        }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.Log("PhotonNetwork.Instantiate failed: no prefab \"" + prefabName + "\" in Resources.");
            return null;
        }
        return Engine.Instantiate(prefab, position, rotation, clone =>
        {
            foreach (var view in clone.GetComponentsInChildren<PhotonView>())
            {
                view.owner = player;
                view.viewID = NextViewID();
            }
        });
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        var view = targetGo.GetComponent<PhotonView>();
        if (view != null && current != null) current.buffered.RemoveAll(b => b.viewID == view.viewID);
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>Drops the buffered calls the player sent.</summary>
    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
        if (current != null) current.buffered.RemoveAll(b => b.sender == targetPlayer);
    }

    internal static int NextViewID() { return ++nextViewID; }

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] args)
    {
        bool buffered = target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer;
        if (buffered && current != null && !offline)
            current.buffered.Add(new BufferedRpc { sender = player, viewID = view.viewID, method = methodName, args = args });

        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBufferedViaServer
            || (target == PhotonTargets.MasterClient && isMasterClient);
        // AllBufferedViaServer runs here at once, inside this call; PUN runs it locally only when
        // the server sends it back.
        if (local) view.Execute(methodName, args);
        // the other players are names only: nothing reaches them
    }

    // ---------------------------------------------------------------- helpers

    static CloudRegionCode ChosenRegion()
    {
        return overrideRegion == null || overrideRegion == CloudRegionCode.none ? CloudRegionCode.eu : overrideRegion.Value;
    }

    static string NewRoomName() { return "room" + (++nextRoomNumber); }

    static void EnterOfflineRoom(string roomName, byte maxPlayers)
    {
        current = new Room(roomName ?? NewRoomName(), maxPlayers, networkingPeer.CloudRegion);
        current.Add(player);
    }

    /// <summary>Joins a server room and runs the calls buffered there on the views this client has.</summary>
    static void Enter(Room target)
    {
        target.Add(player);
        current = target;
        state = State.Joined;
        var views = UnityEngine.Object.FindObjectsOfType<PhotonView>();
        foreach (var call in target.buffered.ToList())
            foreach (var view in views.Where(v => v != null && v.viewID == call.viewID))
                view.Execute(call.method, call.args);
    }

    static void LeaveServerRoom()
    {
        current.Remove(player);
        if (current.players.Count == 0) serverRooms.Remove(current);
        current = null;
        player.ID = -1;
    }

    /// <summary>The server's answer, on the next frame (network time ignores timeScale); dropped if cancelled.</summary>
    static void Later(Action answer)
    {
        int mine = ++ticket;
        Engine.Schedule(0f, () => { if (mine == ticket) answer(); }, false);
    }

    static void Callback(Action<Photon.PunBehaviour> call)
    {
        // Only PunBehaviour subclasses receive the callbacks in this stub; PUN calls the method by
        // name on every MonoBehaviour that has it.
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
            if (behaviour != null) call(behaviour);
    }
}
