// Stand-in for the Photon networking package's PhotonStream: the values a view writes or reads, in
// order (first in, first out).
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly Queue<object> values = new Queue<object>();
	readonly List<object> written = new List<object>();

	public bool isWriting { get; private set; }

	/// <summary>A stream to write into (incoming null) or to read the incoming values from.</summary>
	public PhotonStream(bool write, object[] incoming)
	{
		isWriting = write;
		if (incoming != null) foreach (object v in incoming) values.Enqueue(v);
	}

	public void SendNext(object obj) { written.Add(obj); }
	public object ReceiveNext() { return values.Dequeue(); }
	public object[] ToArray() { return written.ToArray(); }

	public void Serialize(ref Vector3 obj) { if (isWriting) SendNext(obj); else obj = (Vector3)ReceiveNext(); }
	public void Serialize(ref Quaternion obj) { if (isWriting) SendNext(obj); else obj = (Quaternion)ReceiveNext(); }
	public void Serialize(ref float obj) { if (isWriting) SendNext(obj); else obj = (float)ReceiveNext(); }
}
