/*
 * Forwards most movement settings straight to the wrapped NavMeshAgent, and only SetDestination
 * and Stop keep the path copy in step with it. Enabling or disabling this component turns the
 * agent on or off. Raycast and Sample wrap NavMesh queries and return Vector3.zero as the point
 * when nothing is hit or found.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Thin wrapper over a NavMeshAgent that keeps its own DalnomexNavMeshPath copy of the current
/// route.
/// </summary>
public class DalnomexNavMeshAgent : MonoBehaviour
{
	public NavMeshAgent agent;

	/// <summary>
	/// The offset is the agent transform's localPosition, so it is measured relative to that
	/// transform's parent.
	/// </summary>
	public Vector3 offset
	{
		get
		{
			return this.agent.transform.localPosition;
		}
		set
		{
			this.agent.transform.localPosition = value;
		}
	}

	public float height
	{
		get
		{
			return this.agent.height;
		}
	}

	public bool hasPath
	{
		get
		{
			// This reads the path copy rather than agent.hasPath, so it reflects the last
			// SetDestination or Stop and is true only with at least two corners.
			return this.path.hasPath;
		}
	}

	public bool isDone
	{
		get
		{
			return NavMeshAgentHelper.IsDone(this.agent);
		}
	}

	public float radius
	{
		get
		{
			return this.agent.radius;
		}
		set
		{
			this.agent.radius = value;
		}
	}

	public float speed
	{
		get
		{
			return this.agent.speed;
		}
		set
		{
			this.agent.speed = value;
		}
	}

	public Vector3 destination
	{
		get
		{
			return this.agent.destination;
		}
	}

	public Vector3 desiredVelocity
	{
		get
		{
			return this.agent.desiredVelocity;
		}
	}

	public float desiredSpeed
	{
		get
		{
			// This is the length of desiredVelocity; for example, (3, 0, 4) gives 5.
			return this.desiredVelocity.magnitude;
		}
	}

	public Vector3 velocity
	{
		get
		{
			return this.agent.velocity;
		}
		set
		{
			this.agent.velocity = value;
		}
	}

	public float angularSpeed
	{
		get
		{
			return this.agent.angularSpeed;
		}
		set
		{
			this.agent.angularSpeed = value;
		}
	}

	public float stoppingDistance
	{
		get
		{
			return this.agent.stoppingDistance;
		}
		set
		{
			this.agent.stoppingDistance = value;
		}
	}

	public int areaMask
	{
		get
		{
			return this.agent.areaMask;
		}
		set
		{
			this.agent.areaMask = value;
		}
	}

	public DalnomexNavMeshPath path
	{
		get;
		set;
	}

	protected virtual void Awake()
	{
		// The path copy is created here, so hasPath and SetDestination need Awake to have run
		// first.
		this.path = new DalnomexNavMeshPath();
	}

	protected virtual void OnEnable()
	{
		this.agent.enabled = true;
	}

	protected virtual void OnDisable()
	{
		this.agent.enabled = false;
	}

	/// <summary>
	/// Vector3.zero is treated as "no target": the agent is not asked to move, yet the path copy is
	/// still refreshed from the agent's current path. A target the agent rejects returns false.
	/// </summary>
	public virtual bool SetDestination(Vector3 target)
	{
		bool accepted = true;
		if (target != Vector3.zero)
		{
			accepted = this.agent.SetDestination(target);
		}
		if (accepted)
		{
			// The copy is taken right away from whatever agent.path holds at this moment.
			this.path.NavMeshPathToPath(this.agent.path);
		}
		return accepted;
	}

	public virtual void Pause()
	{
		this.agent.isStopped = true;
	}

	public virtual void Resume()
	{
		this.agent.isStopped = false;
	}

	public virtual void Stop()
	{
		this.agent.isStopped = true;
		// Clearing the copy as well as the agent's path makes hasPath false immediately.
		this.agent.ResetPath();
		this.path.Clear();
	}

	public virtual bool Raycast(Vector3 targetPosition, out Vector3 point)
	{
		NavMeshHit navMeshHit;
		bool hit = this.agent.Raycast(targetPosition, out navMeshHit);
		if (hit)
		{
			point = navMeshHit.position;
		}
		else
		{
			// Zero is also a valid position, so callers must use the returned bool, not the point,
			// to tell a miss.
			point = Vector3.zero;
		}
		return hit;
	}

	public virtual bool Sample(Vector3 sourcePosition, float maxDistance, int areaMask, out Vector3 point)
	{
		NavMeshHit navMeshHit;
		// This uses the areaMask argument, not the agent's own areaMask.
		bool found = NavMesh.SamplePosition(sourcePosition, out navMeshHit, maxDistance, areaMask);
		if (found)
		{
			point = navMeshHit.position;
		}
		else
		{
			point = Vector3.zero;
		}
		return found;
	}
}
