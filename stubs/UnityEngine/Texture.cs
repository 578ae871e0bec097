// Stand-in for the Unity engine's Texture, Texture2D and Sprite: named images, no pixels.

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }
}
