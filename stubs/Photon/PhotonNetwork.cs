// Stand-in for the Photon networking package's PhotonNetwork: an in-process network with no server.
// Connecting succeeds, a random join fails while no room is open, creating a room joins it; the
// callbacks (OnConnectedToMaster, OnJoinedRoom, ...) reach every active script that has them, by
// name, one step per frame as a server's answers would. The hooks at the end are the stand-in's own,
// for the host and tests: a second player, its objects, streams and RPCs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static int sendRate = 20, sendRateOnSerialize = 10;
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static string gameVersion;

	public static readonly PhotonPlayer player = new PhotonPlayer(1, "");
	static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	static readonly List<PhotonView> views = new List<PhotonView>();
	static readonly List<Action> pending = new List<Action>();
	static ConnectionState state;
	static string roomName;
	static int lastPlayerId = 1, lastViewId;
	static PhotonHandler handler;

	public static ConnectionState connectionState { get { Check(); return state; } }
	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool inRoom { get { Check(); return roomName != null; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected) return false;
		PhotonNetwork.gameVersion = gameVersion;
		state = ConnectionState.Connecting;
		Later(() =>
		{
			if (state != ConnectionState.Connecting) return;
			if (connectFails)
			{
				state = ConnectionState.Disconnected;
				Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				return;
			}
			state = ConnectionState.Connected;
			Send("OnConnectedToPhoton");
			Send(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		bool wasInRoom = roomName != null;
		ClearRoom();
		state = ConnectionState.Disconnected;
		Later(() =>
		{
			if (wasInRoom) Send("OnLeftRoom");
			Send("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>No room is ever open to join here, so this fails (OnPhotonRandomJoinFailed).</summary>
	public static bool JoinRandomRoom()
	{
		if (!connected || inRoom) return false;
		Later(() => { if (connected && !inRoom) Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }); });
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || inRoom) return false;
		Later(() =>
		{
			if (!connected || inRoom) return;
			PhotonNetwork.roomName = roomName ?? Guid.NewGuid().ToString();
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	/// <summary>Loads the prefab from Resources, makes it in this client's name (isMine) and sends
	/// it OnPhotonInstantiate. Null when not in a room or the prefab has no PhotonView.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return inRoom ? Make(player, prefabName, position, rotation) : null;
	}

	static GameObject Make(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		PhotonView prefabView = prefab != null ? prefab.GetComponent<PhotonView>() : null;
		if (prefabView == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate: no prefab with a PhotonView at Resources/" + prefabName);
			return null;
		}
		// The id and owner are set on the prefab while it is cloned, so the copy has them from Awake on.
		int id = owner.ID * 1000 + ++lastViewId, oldId = prefabView.viewID, oldOwner = prefabView.ownerId;
		prefabView.viewID = id;
		prefabView.ownerId = owner.ID;
		GameObject go;
		try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { prefabView.viewID = oldId; prefabView.ownerId = oldOwner; }
		PhotonView view = go.GetComponent<PhotonView>();
		views.Add(view);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	static void ClearRoom()
	{
		roomName = null;
		foreach (PhotonPlayer p in others.ToArray()) DropPlayer(p);
		views.Clear();
	}

	static void DropPlayer(PhotonPlayer p)
	{
		others.Remove(p);
		foreach (PhotonView v in views.ToArray())
			if (v == null || v.ownerId == p.ID)
			{
				views.Remove(v);
				if (v != null) UnityEngine.Object.Destroy(v.gameObject);
			}
	}

	/// <summary>Sends a callback by name to every active script, as the engine's SendMessage does.</summary>
	static void Send(string method, object arg = null)
	{
		var seen = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (mb != null && seen.Add(mb.gameObject))
				mb.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Runs the action on the next frame, from a hidden object that outlives scene loads.</summary>
	static void Later(Action action)
	{
		if (handler == null)
		{
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		pending.Add(action);
	}

	internal static void Dispatch()
	{
		Action[] due = pending.ToArray();
		pending.Clear();
		foreach (Action a in due) a();
	}

	/// <summary>The engine's reset destroys the handler object: the network starts over with it.</summary>
	static void Check()
	{
		if ((object)handler != null && handler == null) ResetStandIn();
	}

	// ---- The stand-in's own hooks (no such members in the real package) ----

	/// <summary>When set, ConnectUsingSettings fails (OnFailedToConnectToPhoton).</summary>
	public static bool connectFails;

	/// <summary>Every RPC this client sent, as "viewID:Method(arg,arg)".</summary>
	public static readonly List<string> sentRPCs = new List<string>();

	/// <summary>A second player joins the room (OnPhotonPlayerConnected); null when not in a room.</summary>
	public static PhotonPlayer AddRemotePlayer(string nickName)
	{
		if (!inRoom) return null;
		var p = new PhotonPlayer(++lastPlayerId, nickName);
		others.Add(p);
		Send("OnPhotonPlayerConnected", p);
		return p;
	}

	/// <summary>An object the remote player instantiated arrives here: not mine, OnPhotonInstantiate sent.</summary>
	public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		return inRoom && others.Contains(owner) ? Make(owner, prefabName, position, rotation) : null;
	}

	/// <summary>The values the view's observed components write for the others, in order.</summary>
	public static object[] WriteStream(PhotonView view)
	{
		var stream = new PhotonStream(true, null);
		view.Serialize(stream, new PhotonMessageInfo());
		return stream.ToArray();
	}

	/// <summary>The view's observed components read these values, as sent by its owner.</summary>
	public static void ReceiveStream(PhotonView view, object[] values)
	{
		view.Serialize(new PhotonStream(false, values), new PhotonMessageInfo());
	}

	/// <summary>The view's [PunRPC] method runs here, as called by another player.</summary>
	public static void ReceiveRPC(PhotonView view, string methodName, params object[] parameters)
	{
		view.ExecuteRPC(methodName, parameters);
	}

	/// <summary>Back to the state of a new process (no connection, no room, no hooks set).</summary>
	public static void ResetStandIn()
	{
		if (handler != null) UnityEngine.Object.Destroy(handler.gameObject);
		handler = null;
		state = ConnectionState.Disconnected;
		roomName = null;
		others.Clear();
		views.Clear();
		pending.Clear();
		sentRPCs.Clear();
		connectFails = false;
		autoJoinLobby = true;
		lastPlayerId = 1;
		lastViewId = 0;
	}
}

/// <summary>The stand-in's frame hook: runs the network's answers queued for this frame.</summary>
class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Dispatch(); }
}
