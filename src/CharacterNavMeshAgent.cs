/*
 * Adds nothing to DalnomexNavMeshAgent; it only makes Unity attach a NavMeshAgent as well.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class CharacterNavMeshAgent : DalnomexNavMeshAgent
{
}
