using UnityEngine;

/// <summary>
/// A police road block. Each time it is switched on it stands with a chance of activationRatio
/// (the police level): its children show only when it stands. Contains tells whether a position
/// lies in its area, the bounds of its collider seen from above.
/// </summary>
[RequireComponent(typeof(Collider))]
public class Barricade : MonoBehaviour
{
    [Range(0f, 1f)]
    public float activationRatio = 1f;

    public bool isShown { get; private set; }

    void OnEnable()
    {
        isShown = Random.value < activationRatio;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isShown);
        }
    }

    void OnDisable()
    {
        isShown = false;
    }

    public bool Contains(Vector3 position)
    {
        if (!isShown)
        {
            return false;
        }
        Bounds bounds = GetComponent<Collider>().bounds;
        position.y = bounds.center.y;
        return bounds.Contains(position);
    }
}
