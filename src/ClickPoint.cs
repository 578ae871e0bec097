/*
 * Turns a left mouse click into a world-space hit point. Each frame Update checks the button edge
 * chosen by eventType and raycasts from the main camera through the cursor against layerMask. It
 * then stores the hit point, the object hit and its layer. Static accessors read those results
 * through one instance, which is found in the scene or created on demand, so other code can poll
 * the latest click without a reference. When a hit occurs and targetObject is set, that object is
 * moved to the point and OnHit fires with it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickPoint : MonoBehaviour {
    [System.Serializable] public class ClickPointEvent : UnityEvent<Vector3> {}

    public enum ButtonEventType {Down, Press, Up};
    public float rayLength = 1000;
    public LayerMask layerMask;
    /// <summary>
    /// When true, only X and Z of the hit are copied, so _point.y keeps its previous value, which
    /// is zero at first.
    /// </summary>
    public bool ignoreY = true;
    public ButtonEventType eventType = ButtonEventType.Up;
    public Transform targetObject;
    public float targetRadius = 0.25f;

    public ClickPointEvent OnHit;

    protected Ray ray;
    protected RaycastHit hit;
    protected Vector3 _point;
    protected bool _hasHit;
    protected int _layer;
    protected GameObject _go;

    protected bool mustDoIt;
    protected Vector3 target;

    protected static ClickPoint _instance;
    protected static ClickPoint instance {
        // Prefers a ClickPoint already in the scene. If there is none, a new GameObject with one
        // is created, and it starts raycasting with its default settings.
        get
        {
          if (_instance == null)
            _instance = FindObjectOfType<ClickPoint>();
          if (_instance == null) {
              var go = new GameObject();
              _instance = go.AddComponent<ClickPoint>();
          }
          return _instance;
		}
    }
    public static bool hasHit {
        get {
            return instance._hasHit;
        }
    }
    public static Vector3 point {
        get {
            return instance._point;
        }
    }
    public static int layer {
        get {
            return instance._layer;
        }
    }
    public static GameObject go {
        get {
            return instance._go;
        }
    }
    protected virtual void Update() {
        // Reset every frame so that only this frame's button state can trigger a raycast.
        mustDoIt = false;
        switch (eventType) {
            case ButtonEventType.Down:
            {
                mustDoIt = Input.GetMouseButtonDown(0);
                break;
            }
            case ButtonEventType.Press:
            {
                mustDoIt = Input.GetMouseButton(0);
                break;
            }
            case ButtonEventType.Up:
            {
                mustDoIt = Input.GetMouseButtonUp(0);
                break;
            }
        }
        if (mustDoIt) {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, rayLength, layerMask)) {
                if (ignoreY) {
                    _point.x = hit.point.x;
                    _point.z = hit.point.z;    
                } else {
                    _point = hit.point;
                }
                _go = hit.collider.gameObject;
                _layer = hit.collider.gameObject.layer;
                _hasHit = true;
            } else {
                _hasHit = false;
            }
        } else {
            // Cleared on frames without a click, so hasHit is true only in the frame of the click.
            // Whether another script sees it depends on whether that script's Update runs after
            // this one. _point, _go and _layer keep their last values.
            _hasHit = false;
        }

        if (_hasHit) {
            // OnHit fires only when targetObject is assigned. Without one, hits are recorded but
            // no event is raised.
            if (targetObject != null) {
                targetObject.transform.position = _point;
                OnHit.Invoke(_point);
            }
        }
    }
}
