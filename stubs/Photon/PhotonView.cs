// Stand-in for the networking service's views, players, RPCs and behaviour base: plain, all on this one client.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Each RPC runs at once on this client by reflection, and each view registers in
/// PhotonNetwork.views under an id from AllocateViewID.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class SupportLogging : MonoBehaviour
{
    /// <summary>
    /// Only the flag is kept and nothing here reads it, whereas the library's component logs
    /// traffic statistics when it is set.
    /// </summary>
    public bool LogTrafficStats;
}

public class PhotonPlayer
{
    public int ID = 1;
    public string UserId, NickName = "";
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => this == PhotonNetwork.player && PhotonNetwork.isMasterClient;

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (var kv in new List<KeyValuePair<object, object>>(propertiesToSet))
            if (kv.Value == null) CustomProperties.Remove(kv.Key);
            else CustomProperties[kv.Key] = kv.Value;
    }
}

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class PhotonStream
{
    /// <summary>
    /// Leaves value unchanged and records nothing, whereas the library's stream writes the value
    /// when sending and overwrites it when receiving.
    /// </summary>
    public void Serialize<T>(ref T value) { }
}

public class PhotonView : MonoBehaviour
{
    int id;
    public int ownerId;

    public int viewID
    {
        // Reading an unset id allocates and registers a new one here, whereas the library's getter
        // does not allocate.
        get { if (id == 0) viewID = PhotonNetwork.AllocateViewID(); return id; }
        set { Unregister(); id = value; PhotonNetwork.views[id] = this; }
    }

    public bool isMine => ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient;

    public static PhotonView Find(int viewID)
    {
        PhotonView v;
        return PhotonNetwork.views.TryGetValue(viewID, out v) && v != null ? v : null;
    }

    void Awake()
    {
        // A copy made by plain Instantiate carries its original's id: it takes a new one.
        PhotonView other;
        if (id == 0 || PhotonNetwork.views.TryGetValue(id, out other) && !ReferenceEquals(other, this) && other != null)
            id = 0;
        viewID = id == 0 ? PhotonNetwork.AllocateViewID() : id;
    }

    void OnDestroy() { Unregister(); }

    void Unregister()
    {
        PhotonView v;
        if (PhotonNetwork.views.TryGetValue(id, out v) && ReferenceEquals(v, this)) PhotonNetwork.views.Remove(id);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        Execute(methodName, parameters ?? new object[0]);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        // A call aimed at any other player is dropped without a message, whereas the library would
        // send it to that player.
        if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters ?? new object[0]);
    }

    /// <summary>Runs the named [PunRPC] method on this object's components, as this client receives it.</summary>
    void Execute(string methodName, object[] args)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        bool found = false;
        foreach (var behaviour in GetComponents<MonoBehaviour>())
        {
            bool done = false;
            for (var t = behaviour.GetType(); t != typeof(MonoBehaviour) && !done; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                    var ps = m.GetParameters();
                    if (args.Length > ps.Length) continue;
                    var call = new object[ps.Length];
                    Array.Copy(args, call, args.Length);
                    bool fits = true;
                    for (int i = args.Length; i < ps.Length; i++)
                        if (ps[i].ParameterType == typeof(PhotonMessageInfo)) call[i] = new PhotonMessageInfo { sender = PhotonNetwork.player };
                        else if (ps[i].HasDefaultValue) call[i] = ps[i].DefaultValue;
                        else fits = false;
                    if (!fits) continue;
                    found = done = true;
                    try { m.Invoke(behaviour, call); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    catch (ArgumentException e) { Debug.LogException(e); }
                    break;
                }
        }
        if (!found) Debug.LogError("PhotonView " + id + ": no [PunRPC] method " + methodName + " for " + args.Length + " arguments");
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The view on this object or the nearest parent.</summary>
        public PhotonView photonView
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var v = t.GetComponent<PhotonView>();
                    if (v != null) return v;
                }
                return null;
            }
        }

        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
