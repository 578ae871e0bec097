/*
 * Hands root motion to listeners instead of applying it. On each OnAnimatorMove it copies the
 * animator's root-motion deltas and root pose into read-only properties and then raises onMove.
 * Because this script implements OnAnimatorMove, Unity leaves applying that motion to whoever
 * handles onMove.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class DalnomexAnimatorController : MonoBehaviour
{
	public Animator animator;

	public DalnomexAnimatorController.AnimatorControllerEvent onMove;

	public float animatorSpeed = 1f;

	public Vector3 deltaPosition
	{
		get;
		private set;
	}

	public Quaternion deltaRotation
	{
		get;
		private set;
	}

	/// <summary>
	/// The hash is computed once, and speedMultiplier reads and writes the animator float parameter
	/// with that name, which the controller must define.
	/// </summary>
	private int speedMultiplierHash = Animator.StringToHash("speedMultiplier");

	public float speedMultiplier
	{
		get
		{
			return this.animator.GetFloat(this.speedMultiplierHash);
		}
		set
		{
			this.animator.SetFloat(this.speedMultiplierHash, value);
		}
	}

	public Vector3 rootPosition
	{
		get;
		private set;
	}

	public Quaternion rootRotation
	{
		get;
		private set;
	}

	protected Transform tr
	{
		get;
		set;
	}

	protected virtual void Start()
	{
		this.tr = base.GetComponent<Transform>();
		// Animator playback speed is set only once in Start, so later changes to animatorSpeed
		// have no effect.
		this.animator.speed = this.animatorSpeed;
	}

	protected virtual void OnAnimatorMove()
	{
		this.deltaPosition = this.animator.deltaPosition;
		this.deltaRotation = this.animator.deltaRotation;
		this.rootPosition = this.animator.rootPosition;
		this.rootRotation = this.animator.rootRotation;
		this.onMove.Invoke();
	}

	[Serializable]
	public class AnimatorControllerEvent : UnityEngine.Events.UnityEvent
	{
	}
}
