using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A trigger at the edge of the world: reports each collider that enters, stays in or leaves it
/// through onTrigger (Gameplay.OnBoundingTrigger puts cars back and removes anything else).
/// </summary>
[RequireComponent(typeof(Collider))]
public class BoundingTrigger : MonoBehaviour
{
    public enum Type
    {
        Enter,
        Stay,
        Exit
    }

    [System.Serializable]
    public class BoundingTriggerEvent : UnityEvent<BoundingTrigger, Type, Collider> { }

    public BoundingTriggerEvent onTrigger = new BoundingTriggerEvent();

    void OnTriggerEnter(Collider other)
    {
        onTrigger.Invoke(this, Type.Enter, other);
    }

    void OnTriggerStay(Collider other)
    {
        onTrigger.Invoke(this, Type.Stay, other);
    }

    void OnTriggerExit(Collider other)
    {
        onTrigger.Invoke(this, Type.Exit, other);
    }
}
