// Stand-in for the Unity engine: an animator's parameters, with no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Component
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object> ();

		/// <summary>
		/// Uses string.GetHashCode, which can change between runs, unlike Unity's stable hash.
		/// </summary>
		public static int StringToHash (string name) => (name ?? "").GetHashCode ();

		public bool GetBool (int id) => Get<bool> (id);
		public void SetBool (int id, bool value) => parameters[id] = value;
		public int GetInteger (int id) => Get<int> (id);
		public void SetInteger (int id, int value) => parameters[id] = value;
		public float GetFloat (int id) => Get<float> (id);
		public void SetFloat (int id, float value) => parameters[id] = value;

		public void SetTrigger (int id) => parameters[id] = true;
		public void ResetTrigger (int id) => parameters[id] = false;

		T Get<T> (int id) => parameters.TryGetValue (id, out var value) && value is T result ? result : default;
	}
}
