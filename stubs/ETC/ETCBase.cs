// Stand-in for the touch-controls package's control base and axis: a control on screen, known to
// ETCInput by its name from its first activation on, with the named axes it drives.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ETCAxis
{
	public string name;
	public bool enable = true;
}

public abstract class ETCBase : MonoBehaviour
{
	public bool activated = true;

	internal abstract IEnumerable<ETCAxis> axes { get; }

	protected virtual void Awake() { ETCInput.Register(this); }
	protected virtual void OnDestroy() { ETCInput.Unregister(this); }
}
