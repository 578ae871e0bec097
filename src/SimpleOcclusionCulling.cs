using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Must add a <see cref="BoxCollider">BoxCollider</see> to the camera to define occlusion area
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class SimpleOcclusionCulling : MonoBehaviour
{
		public int stepSize = 20;

		public float size = 50;
		public float length = 150;
		public float offsetZ;
		public GameObject[] objects;
		protected List<MeshRenderer> renderers;
		protected Queue<MeshRenderer> q1;
		protected Queue<MeshRenderer> q2;
		protected bool doingQ1 = true;
		protected BoxCollider boxCollider;

		protected virtual void Awake() {
				boxCollider = GetComponent<BoxCollider>();
				renderers = new List<MeshRenderer>();
		}

		protected virtual void OnEnable()
		{
				if (renderers != null) {
						renderers.Clear();
				}

				// Every entry in objects must be set. Renderers are gathered only here, so ones
				// added later are not culled.
				for (int i = 0; i < objects.Length; i++) {
						renderers.AddRange(objects[i].GetComponentsInChildren<MeshRenderer>());
				}

				float screenRatio = (float)Screen.width / (float)Screen.height;
				float cubeSize = size * 2;
				Vector3 center = new Vector3 (0, 0, length * 0.5f + offsetZ);
				// E.g. size 50, length 150 on a 16:9 screen gives a 177.8 x 100 x 150 box centred
				// 75 + offsetZ ahead on local Z.
				Vector3 colliderSize = new Vector3 (cubeSize * screenRatio, cubeSize, length);
				boxCollider.center = center;
				boxCollider.size = colliderSize;
		
				if (q1 != null) {
						q1.Clear ();
				}
		
				if (q2 != null) {
						q2.Clear ();
				}
		
				q1 = new Queue<MeshRenderer> (renderers);
				q2 = new Queue<MeshRenderer> (renderers.Count);
		
				foreach (MeshRenderer renderer in renderers) {
						if (renderer != null && !renderer.enabled) {
								//If not visible, economize a frame skipping the culling of this objects
								Culling (renderer, boxCollider.bounds);
						}
				}
		}

		/// <summary>
		/// Re-enables whatever this component hid so nothing stays invisible once it stops.
		/// </summary>
		protected virtual void OnDisable() {
				foreach(MeshRenderer renderer in renderers) {
						if (renderer != null && !renderer.enabled) {
								renderer.enabled = true;
						}
				}
		}
		
		/// <summary>
		/// Runs only on a camera's GameObject, before that camera culls.
		/// </summary>
		protected virtual void OnPreCull ()
		{
				// At most stepSize renderers per frame. Each one moves from the queue being
				// drained to the other, so a full pass over N renderers spans about N / stepSize
				// frames.
				for (int i = 0; i < stepSize; i++) {
						if (doingQ1) {
								if (q1.Count > 0) {
										MeshRenderer renderer = q1.Dequeue ();
										Culling (renderer, boxCollider.bounds);
										q2.Enqueue (renderer);
								} else {
										doingQ1 = false;
										break;
								}
						} else {
								if (q2.Count > 0) {
										MeshRenderer renderer = q2.Dequeue ();
										Culling (renderer, boxCollider.bounds);
										q1.Enqueue (renderer);
								} else {
										doingQ1 = true;
										break;
								}
						}
				}
		}

		protected virtual void Culling(MeshRenderer renderer, Bounds bounds)
		{
				// isOutside is true when the renderer lies outside the collider volume. Such
				// renderers are disabled and are enabled again once they intersect it.
				bool isOutside = !bounds.Intersects(renderer.bounds);
				if (isOutside && renderer.enabled) {
						renderer.enabled = false;

						// Sleep rigidbodies while there is not being rendered to economize performance
						Rigidbody rigidbody = renderer.gameObject.GetComponentInParent<Rigidbody>();
						// The parent rigidbody is put to sleep only when its renderer is hidden.
						if (rigidbody != null)
						{
								rigidbody.Sleep();
						}
				}
				else if (!isOutside && !renderer.enabled) {
						renderer.enabled = true;
				}
		}
}
