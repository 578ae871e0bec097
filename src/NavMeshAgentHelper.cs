/*
 * Extension methods that report a NavMeshAgent's progress along its path, measure path curvature
 * through MathHelper, and reset its velocity or local transform. HasPath builds on IsDone, which
 * builds on IsStopping. An agent whose path is still being computed, or whose remaining distance
 * exceeds its stopping distance, therefore counts as not done.
 */
using UnityEngine;
using UnityEngine.AI;

public static class NavMeshAgentHelper
{
    public static bool HasPath(this NavMeshAgent agent)
    {
        // An agent that is within stopping distance of a computed path counts as having no path,
        // even while hasPath is true.
        return agent.hasPath && !agent.IsDone() ;
    }

    public static bool IsDone(this NavMeshAgent agent)
    {
        // While pathPending is true the agent is never done, whatever remainingDistance reports.
        return !agent.pathPending && agent.IsStopping() ;
    }

    public static bool IsStopping(this NavMeshAgent agent)
    {
        // The test is inclusive: with stoppingDistance 0.5, a remaining distance of exactly 0.5
        // counts as stopping.
        return agent.remainingDistance <= agent.stoppingDistance;
    }

    public static float CurveAngle(this NavMeshAgent agent, out float distance)
    {
        distance = 0;
        float angle = 0;

        // Without a path, angle and distance both stay 0, so the result looks the same as a
        // straight path.
        if(agent.hasPath)
        {
            angle = MathHelper.CurveAngle(agent.path.corners, out distance, false) ;
        }

        return angle;
    }

    public static float NextCornerAngle(this NavMeshAgent agent, out float distance)
    {
        distance = 0;
        float angle = 0;

        if(agent.hasPath)
        {
            // The path corners and the agent's current forward vector are handed to MathHelper,
            // which computes the angle and distance.
            angle = MathHelper.NextCornerAngle(agent.path.corners, agent.transform.forward , out distance, false) ;
        }

        return angle;
    }

    public static void ZeroVelocity(this NavMeshAgent agent)
    {
        agent.velocity = Vector3.zero ;
    }

    public static void ZeroLocalPosition(this NavMeshAgent agent) 
    {
        agent.transform.localPosition = Vector3.zero ;
    }

    public static void ZeroLocalRotation(this NavMeshAgent agent)
    {
        agent.transform.localRotation = Quaternion.identity ;
    }
    
    /// <summary>
    /// Returns desiredVelocity in transform's local space, flattened (with ignoreY) and normalized.
    /// Returns zero when transform is null or the velocity is zero.
    /// </summary>
    public static Vector3 NormalizedDesiredVelocity(this NavMeshAgent agent, Transform transform = null, bool ignoreY = true)
    {
        Vector3 velocity = Vector3.zero ;
        
        if(transform != null)
        {
            velocity = transform.InverseTransformDirection(agent.desiredVelocity) ;
        }
        
        if(velocity != Vector3.zero)
        {    
            // With ignoreY a purely vertical velocity becomes zero here, and Normalize leaves a zero
            // vector as zero.
            if (ignoreY) velocity.y = 0 ;
            velocity.Normalize() ;
        }

        return velocity ;
    }
}
