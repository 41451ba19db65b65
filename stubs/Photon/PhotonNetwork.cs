// Stand-in for the networking service's client: offline mode works fully; online mode is a server nobody else is on.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public enum PhotonTargets { All, MasterClient }
public enum PhotonLogLevel { ErrorsOnly }
public enum ClientState { Disconnected, ConnectingToMasterserver, ConnectedToMaster, Joined }
public enum DisconnectCause { ExceptionOnConnect }
public enum CloudRegionCode { eu }

public class TypedLobby { }

public class AuthenticationValues
{
    /// <summary>
    /// The user id is dropped in this stub, unlike PUN, which keeps it as UserId.
    /// </summary>
    public AuthenticationValues(string userId) { }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public int PlayerTtl;
    public bool PublishUserId;
}

public class Room
{
    public string Name;
    public bool IsOpen = true, IsVisible = true;
}

public static class PhotonNetwork
{
    public static PhotonLogLevel logLevel;
    public static bool autoJoinLobby, automaticallySyncScene;
    public static int MaxResendsBeforeDisconnect, QuickResends;
    public static AuthenticationValues AuthValues;
    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }

    static bool offline, online, connecting;
    static Room lastRoom;
    static int rooms, nextViewId;
    static List<Action> queue;
    static Runner runner;
    internal static Dictionary<int, PhotonView> views;

    static PhotonNetwork() { Reset(); }

    [RuntimeInitializeOnLoadMethod]
    static void OnBoot() => Reset();

    /// <summary>Back to a fresh client: not connected, no room, a new local player.</summary>
    public static void Reset()
    {
        player = new PhotonPlayer();
        room = lastRoom = null;
        offline = online = connecting = false;
        rooms = 0;
        nextViewId = 1;
        queue = new List<Action>();
        views = new Dictionary<int, PhotonView>();
    }

    public static bool offlineMode
    {
        get { return offline; }
        set { if (offline && !value) room = null; offline = value; }
    }

    public static bool connected => offline || online;
    public static bool inRoom => room != null;
    public static bool isMasterClient => offline || inRoom;
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static PhotonPlayer[] playerList => inRoom ? new[] { player } : new PhotonPlayer[0];
    public static ClientState connectionStateDetailed =>
        inRoom ? ClientState.Joined : connected ? ClientState.ConnectedToMaster : connecting ? ClientState.ConnectingToMasterserver : ClientState.Disconnected;
    /// <summary>
    /// Derived from local game time in this stub, unlike PUN, which gives the server's clock in
    /// milliseconds.
    /// </summary>
    public static int ServerTimestamp => (int)(Time.time * 1000);
    /// <summary>
    /// Empty here, while PUN asks the server for its time.
    /// </summary>
    public static void FetchServerTimestamp() { }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline || online) return false;
        connecting = true;
        Later(() =>
        {
            connecting = false;
            online = true;
            Engine.Broadcast("OnConnectedToPhoton");
            Engine.Broadcast("OnConnectedToMaster");
        });
        return true;
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) => ConnectUsingSettings(gameVersion);

    public static bool ReconnectAndRejoin()
    {
        if (offline || lastRoom == null) return false;
        Later(() =>
        {
            online = true;
            room = lastRoom;
            Engine.Broadcast("OnConnectedToPhoton");
            Engine.Broadcast("OnJoinedRoom");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (offline)
        {
            room = null;
            Engine.Broadcast("OnDisconnectedFromPhoton");
        }
        else if (online || connecting)
            Later(() =>
            {
                online = connecting = false;
                if (!offline) room = null;
                Engine.Broadcast("OnDisconnectedFromPhoton");
            });
    }

    /// <summary>
    /// Online, this stub always answers with a failed join, and offline it returns false without
    /// joining. PUN can find a room online and enters an offline room in offline mode.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (offline) return false;
        Later(() => Engine.Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }));
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
    {
        Action create = () =>
        {
            room = lastRoom = new Room { Name = roomName ?? "Room " + ++rooms };
            Engine.Broadcast("OnJoinedRoom");
        };
        if (offline) create();
        else if (online) Later(create);
        else return false;
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom) return false;
        Action leave = () => { room = null; Engine.Broadcast("OnLeftRoom"); };
        if (offline) leave(); else Later(leave);
        return true;
    }

    /// <summary>
    /// Loads the level only locally. With automaticallySyncScene, PUN also moves the other clients
    /// to the level.
    /// </summary>
    public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
        => Spawn(prefabName, position, rotation, player.ID);

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
        => isMasterClient ? Spawn(prefabName, position, rotation, 0) : null;

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (!offline && !inRoom || prefab == null)
        {
            Debug.LogError("PhotonNetwork: cannot instantiate " + prefabName + (prefab == null ? ": no such prefab" : ": not in a room"));
            return null;
        }
        // Views take their ids in Awake; isMine holds already then, as this client is the room's master.
        var go = Object.Instantiate(prefab, position, rotation);
        foreach (var view in go.GetComponentsInChildren<PhotonView>(true)) view.ownerId = owner;
        return go;
    }

    internal static int AllocateViewID() => nextViewId++;

    /// <summary>
    /// Destroys only the local object. PUN also removes it on the other clients.
    /// </summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo != null) Object.Destroy(targetGo);
    }

    static void Later(Action action)
    {
        if (runner == null)
        {
            var go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        queue.Add(action);
    }

    /// <summary>Delivers, one frame later, what the server would answer.</summary>
    class Runner : MonoBehaviour
    {
        void Update()
        {
            var due = queue;
            queue = new List<Action>();
            foreach (var action in due) action();
        }
    }
}
