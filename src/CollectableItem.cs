/*
 * A spinning trigger pickup that reports every collider entering it through onPickUp; its parent
 * CollectableGroup decides whether the touch counts.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CollectableItem : MonoBehaviour
{
    public int id;
    public OnPickUp onPickUp;

    protected CollectableGroup group;
    protected Collider coll;

    protected float rotationSpeed;

    protected virtual void Awake()
    {
        coll = GetComponent<Collider>();
        coll.isTrigger = true;

        // Throws unless some parent holds a CollectableGroup; the spin speed is copied once here,
        // so later changes to the group's value are not seen.
        group = GetComponentInParent<CollectableGroup>();

        if (group == null)
        {
            throw new Exception("CollectableGroup == null");
        }

        rotationSpeed = group.rotationSpeed;
    }

    protected virtual void Update()
    {
        // Spins about the local Y axis: at 120 degrees per second and 60 frames per second, that
        // is 2 degrees per frame.
        transform.rotation *= Quaternion.Euler(0.0f, rotationSpeed * Time.deltaTime, 0.0f);
    }

    protected virtual void OnTriggerEnter(Collider coll)
    {
        if (onPickUp != null)
        {
            onPickUp(this, coll);
        }
    }

    public delegate void OnPickUp(CollectableItem item, Collider sender);
}
