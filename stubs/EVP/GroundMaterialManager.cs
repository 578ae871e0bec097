// Stand-in for the EVP vehicle package's GroundMaterialManager: the scene's ground materials holder.
using UnityEngine;

namespace EVP
{
	public class GroundMaterialManager : MonoBehaviour
	{
	}
}
