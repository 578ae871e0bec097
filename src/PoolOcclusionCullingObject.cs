/*
 * Holds a pool name, a prefab name and a prefab flag.
 */
using UnityEngine;

public class PoolOcclusionCullingObject : MonoBehaviour
{
		public string poolName;
		public string prefabName;
		public bool isPrefab;
}
