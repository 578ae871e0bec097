// Stand-in for the EVP vehicle package's VehicleCameraController: follows its target each LateUpdate.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode { SmoothFollow, Orbit, Fixed, Attach }

		public Mode mode = Mode.SmoothFollow;
		public Transform target;
		public float distance = 6f, height = 2f, smooth = 5f;

		void LateUpdate() { Move(Mathf.Clamp01(smooth * Time.deltaTime)); }

		/// <summary>Puts the camera at its place behind the target at once.</summary>
		public void ResetCamera() { Move(1f); }

		void Move(float t)
		{
			if (target == null) return;
			if (mode == Mode.Attach)
			{
				transform.position = target.position + Vector3.up * height;
				transform.rotation = target.rotation;
				return;
			}
			if (mode != Mode.Fixed)
			{
				// Orbit keeps the camera's current side of the target; SmoothFollow goes behind it.
				Vector3 back = mode == Mode.SmoothFollow ? target.forward : target.position - transform.position;
				back.y = 0f;
				if (back.sqrMagnitude < 1e-6f) back = target.forward;
				Vector3 place = target.position - back.normalized * distance + Vector3.up * height;
				transform.position = Vector3.Lerp(transform.position, place, t);
			}
			Vector3 look = target.position - transform.position;
			if (look.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(look);
		}
	}
}
