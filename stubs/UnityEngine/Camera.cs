// Stand-in for the Unity engine's Camera: a pinhole perspective over the Screen, no rendering.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // Screen pixels (origin bottom left) to a ray from the camera through that point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Mathf.Max(1, Screen.width) * 2f - 1f) * h * aspect;
            float y = (position.y / Mathf.Max(1, Screen.height) * 2f - 1f) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
