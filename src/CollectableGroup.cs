/*
 * Manages a set of child pickups whose collected ids persist under a key built from
 * collectableGroupId. Awake loads that record and destroys the whole group once it is marked done;
 * otherwise it removes items already picked up, and OnEnable then subscribes to the rest. A pickup
 * counts only when the touching collider sits in collector's hierarchy. It is then recorded,
 * removed, reported and destroyed, and the last one marks the group done. Nothing here saves the
 * record, so progress persists only when SavePlayerPrefs is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CollectableGroup : MonoBehaviour
{
    [Serializable]
    public class CollectableGroupEvent : UnityEvent<CollectableGroup, CollectableItem> { }

    [Flags]
    public enum CollectableGroupId
    {
        CollectableGroup_0 = 0,
        CollectableGroup_1 = 1,
        CollectableGroup_2 = 2,
        CollectableGroup_3 = 3,
        CollectableGroup_4 = 4,
        CollectableGroup_5 = 5,
        CollectableGroup_6 = 6,
    }

    public CollectableGroupId collectableGroupId;
    public Transform collector;

    public CollectableGroupEvent onPickUp;
    public CollectableGroupEvent onDone;

    public float rotationSpeed = 120.0f;

    private List<CollectableItem> items;
    private AudioSource pickupSound;
    private PlayerPrefsCollectableGroup ppCollectableGroup;

    private void Awake()
    {
        items = new List<CollectableItem>(GetComponentsInChildren<CollectableItem>());
		pickupSound = GetComponent<AudioSource> ();
		if (pickupSound != null)
		{
			pickupSound.playOnAwake = false;
		}

        LoadPlayerPrefs();

        if (!ppCollectableGroup.isDone)
        {
            // The stored count follows the scene's current children; it is not written back until
            // SavePlayerPrefs runs.
            if (ppCollectableGroup.totalItems != items.Count)
            {
                ppCollectableGroup.totalItems = items.Count;
            }

            // Stepping i back after RemoveAt keeps the next item from being skipped: with ids 3
            // and 5 both picked, removing index 0 moves 5 to index 0, which is then checked again.
            for (int i = 0; i < items.Count; ++i)
            {
                if (ppCollectableGroup.Exists(items[i].id))
                {
                    Destroy(items[i].gameObject);
                    items.RemoveAt(i);
                    --i;
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        foreach (CollectableItem item in items)
        {
            item.onPickUp += Item_OnPickUp;
        }
    }

    private void OnDisable()
    {
        foreach (CollectableItem item in items)
        {
            item.onPickUp -= Item_OnPickUp;
        }
    }

    private void Item_OnPickUp(CollectableItem item, Collider sender)
    {
        // Includes the sender's own transform, so a collider on collector itself or on any of its
        // children matches.
        Transform[] parents = sender.GetComponentsInParent<Transform>();
        foreach (Transform t in parents)
        {
            if (t == collector)
            {
                ppCollectableGroup.Add(item.id);

                items.Remove(item);

                if (onPickUp != null)
                {
                    onPickUp.Invoke(this, item);
                }

                Destroy(item.gameObject);

                // Once the last item is gone the record is marked done, and onDone below fires
                // with that final item.
                if (items.Count == 0)
                {
                    ppCollectableGroup.isDone = true;
                }

                if (ppCollectableGroup.isDone && onDone != null)
                {
                    onDone.Invoke(this, item);
                }

				if (pickupSound != null && !pickupSound.isPlaying)
				{
					// The final pickup plays at half pitch; a sound that is already playing is not
					// restarted.
					if (ppCollectableGroup.isDone)
					{
						pickupSound.pitch = 0.5f;
					}
					pickupSound.Play();
				}

                // Stops at the first matching ancestor so one pickup is handled only once.
                break;
            }
        }
    }

    private void LoadPlayerPrefs()
    {
        ppCollectableGroup = PlayerPrefsHelper.GetObject<PlayerPrefsCollectableGroup>(PlayerPrefsObject.FormatKey(collectableGroupId.ToString()), new PlayerPrefsCollectableGroup());
    }

    public void SavePlayerPrefs()
    {
        PlayerPrefsHelper.SetObject<PlayerPrefsCollectableGroup>(PlayerPrefsObject.FormatKey(collectableGroupId.ToString()), ppCollectableGroup);
    }

    [Serializable]
    private class PlayerPrefsCollectableGroup
    {
        public bool isDone;
        public int totalItems;
        public List<int> pickedUpItems = new List<int>();

        /// <summary>
        /// Duplicate ids are ignored, so the list holds each picked id once.
        /// </summary>
        public virtual void Add(int id)
        {
            if (!Exists(id))
            {
                pickedUpItems.Add(id);
            }
        }

        public virtual bool Exists(int id)
        {
            return pickedUpItems.Exists(i => i == id);
        }
    }
}
