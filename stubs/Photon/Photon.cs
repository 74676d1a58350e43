// Stand-in for the multiplayer client and its cloud (a game's server, not rebuilt): one client in
// one process, as the client's offline mode runs, with the members the game's scripts use.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	/// <summary>The client's property table: a missing key reads as null.</summary>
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
	/// <summary>A script with a network view on its object.</summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PhotonTargets
{
	All,
	AllBuffered
}

public enum DisconnectCause
{
	ExceptionOnConnect,
	SecurityExceptionOnConnect,
	TimeoutDisconnect,
	InternalReceiveException,
	DisconnectByServer,
	DisconnectByServerLogic,
	DisconnectByServerUserLimit,
	Exception,
	InvalidRegion,
	MaxCcuReached,
	InvalidAuthentication
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public bool cleanupCacheOnLeave = true;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
	public string name { get; internal set; }
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name = string.Empty;
	public ExitGames.Client.Photon.Hashtable customProperties { get; private set; } = new ExitGames.Client.Photon.Hashtable();

	public PhotonPlayer(int id) { ID = id; }

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	/// <summary>Merges the properties into this player's; a null value removes its key.</summary>
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> p in propertiesToSet)
		{
			if (p.Value == null) customProperties.Remove(p.Key);
			else customProperties[p.Key] = p.Value;
		}
	}

	/// <summary>The player in the room with that ID, or null.</summary>
	public static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
			if (p.ID == ID) return p;
		return null;
	}
}

/// <summary>The values a view writes, read back in the same order.</summary>
public class PhotonStream
{
	readonly Queue<object> data;

	public PhotonStream(bool write, object[] incoming)
	{
		isWriting = write;
		data = new Queue<object>(incoming ?? new object[0]);
	}

	public bool isWriting { get; private set; }

	public void SendNext(object obj) { data.Enqueue(obj); }
	public object ReceiveNext() { return data.Dequeue(); }
	public object[] ToArray() { return data.ToArray(); }
}

public struct PhotonMessageInfo
{
	public double timestamp;
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public int instantiationId;

	/// <summary>A view that belongs to the level rather than to a player.</summary>
	public bool isSceneView { get { return ownerId == 0; } }

	/// <summary>The owning player, or null for a scene view.</summary>
	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }

	/// <summary>True when the local player owns the view, or for a scene view on the master client.</summary>
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.player.isMasterClient); }
	}

	/// <summary>Calls the [RPC] method on this view's object; for this one client, All and AllBuffered run it here at once, and a buffered call is kept until RemoveRPCs.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.AllBuffered) PhotonNetwork.buffered.Add(new KeyValuePair<PhotonView, string>(this, methodName));
		Execute(methodName, parameters);
	}

	/// <summary>Calls the [RPC] method when the target is the local player; other players are not in this process.</summary>
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] parameters)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour script in GetComponents())
		{
			foreach (MethodInfo m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(RPC), true) || m.GetParameters().Length != parameters.Length) continue;
				found = true;
				try
				{
					m.Invoke(script, parameters);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				break;
			}
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC] attribute");
	}

	List<UnityEngine.MonoBehaviour> GetComponents()
	{
		List<UnityEngine.MonoBehaviour> list = new List<UnityEngine.MonoBehaviour>();
		foreach (UnityEngine.MonoBehaviour m in gameObject.GetComponentsInChildren<UnityEngine.MonoBehaviour>(true))
			if (m.gameObject == gameObject) list.Add(m);
		return list;
	}

	/// <summary>Host or test call: what this view's scripts write in OnPhotonSerializeView, as the client sends it.</summary>
	public object[] Serialize()
	{
		PhotonStream stream = new PhotonStream(true, null);
		Observe(stream, PhotonNetwork.time);
		return stream.ToArray();
	}

	/// <summary>Host or test call: this view's scripts read what another copy sent, stamped with the sender's time.</summary>
	public void Deserialize(object[] data, double timestamp) { Observe(new PhotonStream(false, data), timestamp); }

	void Observe(PhotonStream stream, double timestamp)
	{
		PhotonMessageInfo info = new PhotonMessageInfo { timestamp = timestamp };
		foreach (UnityEngine.MonoBehaviour script in GetComponents())
		{
			MethodInfo m = script.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(script, new object[] { stream, info });
		}
	}

	/// <summary>The view with that ID on an active object, or null.</summary>
	public static PhotonView Find(int viewID)
	{
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
			if (view.viewID == viewID) return view;
		return null;
	}
}

public static class PhotonExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

/// <summary>Dispatches the client's callbacks each frame, as the client's handler object does.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Dispatch(); }
}

/// <summary>
/// The client. Its callbacks (OnJoinedLobby, OnJoinedRoom, OnLeftRoom, OnDisconnectedFromPhoton and
/// the failures) reach every active script in a later frame, while isMessageQueueRunning is true.
/// A host or test can make the cloud refuse connections or rooms, or drop the connection.
/// </summary>
public static class PhotonNetwork
{
	static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
	static readonly List<KeyValuePair<string, object>> callbacks = new List<KeyValuePair<string, object>>();
	static GameObject handler;

	public static bool autoJoinLobby = true;
	public static bool isMessageQueueRunning = true;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static int MaxResendsBeforeDisconnect = 5;

	/// <summary>Host or test setting: the cloud refuses the next connections.</summary>
	public static bool RefuseConnections;

	/// <summary>Host or test setting: the cloud refuses to create or join rooms.</summary>
	public static bool RefuseRooms;

	/// <summary>The local player; it is the master client while it is alone in a room.</summary>
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1);
	public static PhotonPlayer masterClient { get { return room == null ? null : player; } }
	static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();

	/// <summary>The players in the room: the local one first, then those a host added.</summary>
	public static PhotonPlayer[] playerList
	{
		get
		{
			if (room == null) return new PhotonPlayer[0];
			List<PhotonPlayer> list = new List<PhotonPlayer> { player };
			list.AddRange(others);
			return list.ToArray();
		}
	}

	/// <summary>Host or test call: another client's player joins the room (its units are views it owns).</summary>
	public static PhotonPlayer AddPlayer(string name)
	{
		PhotonPlayer p = new PhotonPlayer(player.ID + others.Count + 1) { name = name };
		others.Add(p);
		Queue("OnPhotonPlayerConnected", p);
		return p;
	}
	public static Room room { get; private set; }
	public static bool connected { get; private set; }

	/// <summary>The server time in seconds.</summary>
	public static double time { get { return clock.Elapsed.TotalSeconds; } }

	static void Queue(string callback, object value = null)
	{
		if (handler == null)
		{
			handler = new GameObject("PhotonMono");
			handler.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(handler);
		}
		callbacks.Add(new KeyValuePair<string, object>(callback, value));
	}

	/// <summary>Sends the callbacks queued before this frame; those they cause come in the next frame, as answers from the cloud take time.</summary>
	internal static void Dispatch()
	{
		for (int waiting = callbacks.Count; waiting > 0 && isMessageQueueRunning && callbacks.Count > 0; waiting--)
		{
			KeyValuePair<string, object> next = callbacks[0];
			callbacks.RemoveAt(0);
			PlayerLoop.Broadcast(next.Key, next.Value);
		}
	}

	/// <summary>Connects to the cloud; with autoJoinLobby the lobby is joined too. False when already connected.</summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected) return false;
		if (RefuseConnections)
		{
			Queue("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			return true;
		}
		connected = true;
		Queue("OnConnectedToPhoton");
		EnterLobbyOrMaster();
		return true;
	}

	static void EnterLobbyOrMaster()
	{
		Queue(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
	}

	/// <summary>Leaves the room, if any, and the cloud.</summary>
	public static void Disconnect()
	{
		if (!connected) return;
		if (room != null)
		{
			room = null;
			others.Clear();
			Queue("OnLeftRoom");
		}
		callbacks.RemoveAll(c => c.Key == "OnJoinedLobby" || c.Key == "OnJoinedRoom" || c.Key == "OnConnectedToMaster");
		connected = false;
		Queue("OnDisconnectedFromPhoton");
	}

	/// <summary>Host or test call: the connection breaks, as a lost network breaks it.</summary>
	public static void DropConnection(DisconnectCause cause)
	{
		if (!connected) return;
		Queue("OnConnectionFail", cause);
		room = null;
		connected = false;
		Queue("OnDisconnectedFromPhoton");
	}

	/// <summary>Joins the room of that name, made first when there is none; the local player is its master client.</summary>
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || room != null) return false;
		if (RefuseRooms)
		{
			Queue("OnPhotonJoinRoomFailed");
			return true;
		}
		room = new Room { name = roomName };
		Queue("OnCreatedRoom");
		Queue("OnJoinedRoom");
		return true;
	}

	/// <summary>Leaves the room; the client goes back to the lobby when autoJoinLobby is set.</summary>
	public static bool LeaveRoom()
	{
		if (room == null) return false;
		room = null;
		others.Clear();
		Queue("OnLeftRoom");
		if (connected) EnterLobbyOrMaster();
		return true;
	}

	/// <summary>Host or test call: forgets the connection, the room, the pending callbacks and the refusals.</summary>
	public static void Reset()
	{
		callbacks.Clear();
		room = null;
		connected = RefuseConnections = RefuseRooms = false;
		autoJoinLobby = isMessageQueueRunning = true;
		player = new PhotonPlayer(1);
		others.Clear();
		Prefabs.Clear();
		buffered.Clear();
	}

	/// <summary>Loads the level as the engine does, for this one client.</summary>
	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	/// <summary>Host setting: the prefabs that Instantiate finds by name, as the client loads them from the game's resources.</summary>
	public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
	internal static readonly List<KeyValuePair<PhotonView, string>> buffered = new List<KeyValuePair<PhotonView, string>>();
	static int lastViewNumber;

	/// <summary>A copy of the named prefab owned by the local player, its views numbered for the player.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Create(prefabName, position, rotation, player.ID);
	}

	/// <summary>A copy of the named prefab owned by the room, as the master client makes it.</summary>
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!player.isMasterClient) return null;
		return Create(prefabName, position, rotation, 0);
	}

	/// <summary>The views get their ids on the prefab before the copy, so the copy's Awake sees them, as the client does it.</summary>
	static GameObject Create(string prefabName, Vector3 position, Quaternion rotation, int owner)
	{
		GameObject prefab;
		if (!Prefabs.TryGetValue(prefabName, out prefab)) throw new ArgumentException("Prefab not found: " + prefabName);
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		int first = 0;
		foreach (PhotonView v in views)
		{
			v.viewID = owner * 1000 + (++lastViewNumber % 1000);
			if (first == 0) first = v.viewID;
			v.ownerId = owner;
			v.instantiationId = first;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) v.viewID = v.ownerId = v.instantiationId = 0;
		return go;
	}

	/// <summary>Destroys the view's object, and forgets its buffered calls; only its owner, or the master client for the room's, may.</summary>
	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo.GetPhotonView();
		if (view != null && !view.isMine) return;
		if (view != null) RemoveRPCs(view);
		UnityEngine.Object.Destroy(targetGo);
	}

	public static void Destroy(PhotonView targetView) { Destroy(targetView.gameObject); }

	public static void RemoveRPCs(PhotonView targetPhotonView) { buffered.RemoveAll(b => b.Key == targetPhotonView); }
}
