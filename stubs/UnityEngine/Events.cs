// Stand-in for the Unity engine: events that a scene's inspector wires to handlers.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;

		public void AddListener (UnityAction<T0> call) => calls += call;

		public void Invoke (T0 arg0) => calls?.Invoke (arg0);
	}
}
