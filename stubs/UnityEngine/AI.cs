// Stand-in for the Unity engine: an agent walking straight to its destination; the nav mesh is the ground, y = 0.
using System;

namespace UnityEngine.AI
{
	public class NavMeshAgent : MonoBehaviour
	{
		public float speed = 3.5f;
		Vector3 destination;
		bool hasPath;

		/// <summary>
		/// Always false here, whereas Unity's agent reports true while it is still computing a
		/// path.
		/// </summary>
		public bool pathPending => false;
		public float remainingDistance => hasPath ? Vector3.Distance (transform.position, destination) : 0;
		public Vector3 desiredVelocity => remainingDistance > 0 ? (destination - transform.position).normalized * speed : Vector3.zero;

		public bool SetDestination (Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		void Update ()
		{
			if (remainingDistance > speed * Time.deltaTime) {
				transform.position += desiredVelocity * Time.deltaTime;
			} else if (hasPath) {
				transform.position = destination;
			}
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition (Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = new Vector3 (sourcePosition.x, 0, sourcePosition.z) };
			return Math.Abs (sourcePosition.y) <= maxDistance;
		}
	}
}
