using UnityEngine;

/// <summary>
/// Gives each MonoBehaviour type T one shared instance. Lookup first reuses an active T found in
/// the scene and can create one on a new GameObject when forced. SetInstance registers an object
/// and destroys any second one, and OnDestroy empties the slot only for the registered instance.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance = null;

    public static T instance
    {
        get
        {
            return GetInstance(false);
        }
    }

    protected static T GetInstance(bool forceInstanciate)
    {
        if (_instance == null)
        {
            // FindObjectOfType returns only active objects, so an inactive T is not found here.
            _instance = FindObjectOfType(typeof(T)) as T;

            if (_instance == null)
            {
                if (forceInstanciate)
                {
                    GameObject manager = new GameObject();
                    _instance = manager.AddComponent<T>();
                    manager.name = typeof(T).ToString();
                    // A created manager is placed last among the root objects of the hierarchy.
                    manager.transform.SetAsLastSibling();
                }
                else
                {
                    Debug.LogError("There needs to be one active MyClass script on a GameObject in your scene.");
                }
            }
        }
        return _instance;
    }

    public static bool instantiated
    {
        get
        {
            // This goes through instance, which logs an error whenever no T exists.
            return instance != null;
        }
    }

    public static void TryAddToScene()
    {
        GetInstance(true);
    }

    public static bool isDestroyed { get; protected set; }

    protected void SetInstance(T obj)
    {
        if(_instance != null && _instance != obj)
        {
            // Only the duplicate component is destroyed; its GameObject remains.
            Destroy(obj);
        }
        else if (_instance != obj)
        {
            _instance = obj;
        }
        // isDestroyed is reset to false in every case, including when a duplicate was rejected.
        isDestroyed = false;
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the slot; a rejected duplicate leaves it.
        if (_instance != this) return;
        _instance = null;
        isDestroyed = true;
    }
}
