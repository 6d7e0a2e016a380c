using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A box of the given size around the transform's position.
/// </summary>
public class Region : MonoBehaviour
{
	public Vector3 size;

	public Vector3 RandomPointOnNavMesh()
	{
		Vector3 point = transform.position + new Vector3 (Random.Range (-0.5f, 0.5f) * size.x, Random.Range (-0.5f, 0.5f) * size.y, Random.Range (-0.5f, 0.5f) * size.z);
		NavMeshHit hit;
		NavMesh.SamplePosition (point, out hit, size.magnitude, NavMesh.AllAreas);
		return hit.position;
	}
}
