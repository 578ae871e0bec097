// Stand-in for the Photon networking package's small types: players, message info, room options,
// the observable interface, the RPC attribute and the enums the game names.
using System;

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName;

	internal PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }
	public override string ToString() { return "#" + ID + " '" + NickName + "'"; }
}

public struct PhotonMessageInfo
{
}

public class RoomOptions
{
	public bool IsOpen = true, IsVisible = true;
	public byte MaxPlayers;
}

public class TypedLobby
{
}

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum DisconnectCause { ExceptionOnConnect }

public enum PhotonTargets { Others }

public enum PhotonLogLevel { ErrorsOnly, Full }
