using UnityEngine;

/// <summary>
/// The mini map: a top view of the city in content, moved so the followed car stays at the
/// centre. Markers are children of content, placed at their world x and z times scale.
/// </summary>
public class Map : MonoBehaviour
{
    public RectTransform content;

    /// <summary>
    /// Map units per metre.
    /// </summary>
    public float scale = 0.5f;

    /// <summary>
    /// The car the map follows; the player's marker sets it.
    /// </summary>
    public Transform target;

    public Vector2 WorldToMap(Vector3 position)
    {
        return new Vector2(position.x, position.z) * scale;
    }

    void LateUpdate()
    {
        if (target != null)
        {
            content.anchoredPosition = -WorldToMap(target.position);
        }
    }
}
