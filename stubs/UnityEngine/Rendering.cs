// Stand-in for the Unity engine's Shader, Material, Renderer and MeshRenderer: state without drawing.

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader != null ? shader.name : ""; }

        public Texture mainTexture { get; set; }
    }

    // A renderer's box is a unit cube on its transform until something sets it.
    public class Renderer : Component
    {
        Bounds? setBounds;

        public bool enabled { get; set; } = true;
        public Bounds bounds
        {
            get { return setBounds ?? new Bounds(transform.position, transform.lossyScale); }
            set { setBounds = value; }
        }
    }

    public class MeshRenderer : Renderer { }
}
