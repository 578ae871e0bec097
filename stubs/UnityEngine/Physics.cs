// Stand-in for the Unity engine's physics: rigidbodies move by their velocity each fixed step
// (no gravity or contact response), colliders are boxes (their world bounds), overlaps send the
// trigger and collision messages, and raycasts hit collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 velocityValue, angularVelocityValue;
        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; sleeping = false; } }
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic;
        internal bool sleeping;

        public void Sleep() { sleeping = true; velocityValue = angularVelocityValue = Vector3.zero; }

        internal void Move(float dt)
        {
            if (isKinematic || sleeping) return;
            if (drag > 0) velocityValue *= 1f / (1f + drag * dt);
            if (angularDrag > 0) angularVelocityValue *= 1f / (1f + angularDrag * dt);
            transform.position += velocityValue * dt;
            Vector3 w = angularVelocityValue;
            if (w.sqrMagnitude > 0)
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { if (enabledValue != value) { enabledValue = value; Engine.EnabledChanged(this); } } }
        internal override bool On { get { return enabledValue; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }
        // Local box of the collider, before the transform.
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox, world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    /// <summary>
    /// Unity's Collision also exposes members such as contacts, rigidbody and transform. This stub
    /// offers only collider, gameObject and relativeVelocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            // Layer names come from this fixed table rather than from the project's layer settings
            // as in Unity. A name not listed here gives -1 from NameToLayer and adds no bit in
            // GetMask.
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Vehicle"; names[9] = "Building"; names[10] = "Ground"; names[11] = "Police"; names[12] = "Thief";
        }
        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        static Collider[] Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
            return list.ToArray();
        }

        // One fixed step: move the bodies, then find overlaps and send Enter/Stay/Exit.
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (c is Rigidbody rb && !rb.destroyed) rb.Move(dt);
            Collider[] all = Colliders();
            var bounds = all.Select(c => c.bounds).ToArray();
            var bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(Collider, Collider, string)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Rigidbody a = bodies[i], b = bodies[j];
                    if ((a == null && b == null) || (a != null && a == b)) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    var pair = (all[i], all[j]);
                    now.Add(pair);
                    events.Add((all[i], all[j], touching.Contains(pair) ? "Stay" : "Enter"));
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2)) events.Add((pair.Item1, pair.Item2, "Exit"));
            touching = now;
            foreach (var (x, y, phase) in events) Send(x, y, phase);
        }
        static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send(Collider x, Collider y, string phase)
        {
            Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
            if (x.isTrigger || y.isTrigger)
            {
                Deliver(x, rx, "OnTrigger" + phase, y);
                Deliver(y, ry, "OnTrigger" + phase, x);
                return;
            }
            if ((rx == null || rx.isKinematic) && (ry == null || ry.isKinematic)) return;
            Deliver(x, rx, "OnCollision" + phase, MakeCollision(y, rx, ry));
            Deliver(y, ry, "OnCollision" + phase, MakeCollision(x, ry, rx));
        }
        static Collision MakeCollision(Collider other, Rigidbody selfBody, Rigidbody otherBody)
        {
            Vector3 rel = (selfBody != null ? selfBody.velocity : Vector3.zero) - (otherBody != null ? otherBody.velocity : Vector3.zero);
            return new Collision { collider = other, relativeVelocity = rel };
        }
        static void Deliver(Collider target, Rigidbody body, string message, object arg)
        {
            var gos = new List<GameObject> { target.gameObject };
            if (body != null && body.gameObject != target.gameObject) gos.Add(body.gameObject);
            foreach (GameObject go in gos)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, message, arg);
        }

        // ---- queries ----
        static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds b = c.bounds;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Hit(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }
    }
}
