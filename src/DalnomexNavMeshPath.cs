/*
 * Stores a route as an ordered list of corners with a cached total length. Adding a corner extends
 * the length by the new segment, inserting one recomputes the whole sum, Clear resets both, and
 * NavMeshPathToPath rebuilds the list from a Unity NavMeshPath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DalnomexNavMeshPath
{
	public float length
	{
		get;
		private set;
	}

	/// <summary>
	/// The list is public, so editing it directly bypasses the length upkeep.
	/// </summary>
	public List<Vector3> corners = new List<Vector3>();

	public bool hasPath
	{
		get
		{
			return this.corners != null && this.corners.Count > 1;
		}
	}

	public virtual void AddCorner(Vector3 corner)
	{
		this.corners.Add(corner);
		if (this.corners.Count > 1)
		{
			// Only the new last segment is added; for example, corners (0,0,0) then (3,4,0) add 5.
			this.length += (this.corners[this.corners.Count - 2] - this.corners[this.corners.Count - 1]).magnitude;
		}
		else
		{
			this.length = 0f;
		}
	}

	public virtual void InsertCorner(int index, Vector3 corner)
	{
		// An insert can split an existing segment in two, so the whole length is summed again
		// instead of adjusted.
		this.corners.Insert(index, corner);
		if (this.corners.Count > 1)
		{
			this.length = 0f;
			for (int i = 1; i < this.corners.Count; i++)
			{
				this.length += (this.corners[i - 1] - this.corners[i]).magnitude;
			}
		}
		else
		{
			this.length = 0f;
		}
	}

	public virtual void Clear()
	{
		this.corners.Clear();
		this.length = 0f;
	}

	public virtual void NavMeshPathToPath(NavMeshPath navMeshPath)
	{
		this.Clear();
		// Paths with fewer than two corners leave this path empty, with a length of 0.
		bool tooFewCorners = navMeshPath == null || navMeshPath.corners == null || navMeshPath.corners.Length < 2;
		if (!tooFewCorners)
		{
			this.length = 0f;
			foreach (Vector3 corner in navMeshPath.corners)
			{
				this.corners.Add(corner);
				if (this.corners.Count > 1)
				{
					this.length += (this.corners[this.corners.Count - 2] - this.corners[this.corners.Count - 1]).magnitude;
				}
			}
		}
	}
}
