using UnityEngine;

/// <summary>
/// Puts a marker for this object on the mini map. A moving marker follows the object's position
/// and heading; a static one is placed once. The marker goes when the object is destroyed.
/// </summary>
public class MapMarker : MonoBehaviour
{
    /// <summary>
    /// The player's marker makes the map follow this object.
    /// </summary>
    public bool isPlayer;

    public RectTransform marker { get; private set; }

    private Map map;
    private bool isStatic;

    /// <summary>
    /// Replaces any marker this object already has.
    /// </summary>
    public void IntantiateMarker(RectTransform markerPrefab, Map map, bool isStatic = false)
    {
        if (marker != null)
        {
            Destroy(marker.gameObject);
        }
        this.map = map;
        this.isStatic = isStatic;
        marker = Instantiate(markerPrefab);
        marker.SetParent(map.content, false);
        marker.gameObject.SetActive(true);
        if (isPlayer)
        {
            map.target = transform;
        }
        UpdateMarker();
    }

    public void Show()
    {
        GameObjectHelper.Activate(marker, true);
    }

    public void Hide()
    {
        GameObjectHelper.Activate(marker, false);
    }

    void LateUpdate()
    {
        if (marker != null && !isStatic)
        {
            UpdateMarker();
        }
    }

    void OnDestroy()
    {
        if (marker != null)
        {
            Destroy(marker.gameObject);
        }
    }

    private void UpdateMarker()
    {
        marker.anchoredPosition = map.WorldToMap(transform.position);
        marker.localRotation = Quaternion.Euler(0f, 0f, -transform.eulerAngles.y);
    }
}
