// Stand-in for the Unity engine's RectTransform: a UI transform with anchors, pivot and size.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        /// <summary>
        /// Only Horizontal is named here; Unity also has Vertical = 1, which
        /// SetSizeWithCurrentAnchors reaches through its else branch.
        /// </summary>
        public enum Axis { Horizontal = 0 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        Vector2 ParentSize { get { return parent is RectTransform p ? p.rect.size : Vector2.zero; } }
        Vector2 Size
        {
            get
            {
                Vector2 ps = ParentSize, a = anchorMax - anchorMin;
                return sizeDelta + new Vector2(ps.x * a.x, ps.y * a.y);
            }
        }
        public Rect rect { get { Vector2 s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize, a = anchorMax - anchorMin, s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size - ps.x * a.x; else s.y = size - ps.y * a.y;
            sizeDelta = s;
        }
    }
}
