// Stand-in for the Photon networking package's Photon.MonoBehaviour and Photon.PunBehaviour:
// scripts with their photonView; network callbacks reach them by name (see PhotonNetwork).
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
	}
}
