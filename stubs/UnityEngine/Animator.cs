// Stand-in for the Unity engine's Animator: keeps float parameters and speed; no clips: the host sets the root motion per second (rootMotionVelocity).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public float speed { get; set; } = 1f;
        public Vector3 rootMotionVelocity;
        public Vector3 deltaPosition { get; private set; }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetFloat(int id, float value) { floats[id] = value; }

        // Each animation frame the engine lets the object's scripts take the root motion.
        void Update()
        {
            deltaPosition = rootMotionVelocity * speed * Time.deltaTime;
            gameObject.SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
        }
    }
}
