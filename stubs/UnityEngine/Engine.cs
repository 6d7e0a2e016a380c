// Stand-in for the Unity engine: a plain scene, components and player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent (Type type) => this.type = type;
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		public void SendMessage (string methodName, object value, SendMessageOptions options) => gameObject.SendMessage (methodName, value, options);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;

		/// <summary>
		/// Only the y angle is used here, so x and z rotation never tilt forward, unlike Unity's
		/// Transform.
		/// </summary>
		public Vector3 forward => new Vector3 ((float) Math.Sin (eulerAngles.y * Math.PI / 180), 0, (float) Math.Cos (eulerAngles.y * Math.PI / 180));

		public void Rotate (float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3 (xAngle, yAngle, zAngle);
	}

	public class GameObject : Object
	{
		public string name;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public T AddComponent<T> () where T : Component => (T) Add (typeof (T));

		Component Add (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (Get (required.type) == null) {
					Add (required.type);
				}
			}
			var component = (Component) Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour behaviour) {
				Engine.behaviours.Add (behaviour);
				if (activeSelf) {
					Engine.Awake (behaviour);
				}
			}
			return component;
		}

		Component Get (Type type) => components.Find (type.IsInstanceOfType);

		public T GetComponent<T> () => (T) (object) Get (typeof (T));

		/// <summary>
		/// Deactivating here calls no OnDisable and leaves coroutines running, where Unity calls
		/// OnDisable and stops them; activating calls no OnEnable.
		/// </summary>
		public void SetActive (bool value)
		{
			activeSelf = value;
			foreach (var component in components.ToArray ()) {
				if (value && component is MonoBehaviour behaviour) {
					Engine.Awake (behaviour);
				}
			}
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			foreach (var component in components.ToArray ()) {
				var method = component.GetType ().GetMethod (methodName, Engine.flags);
				method?.Invoke (component, Engine.flags, null, method.GetParameters ().Length == 0 ? null : new [] { value }, null);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) => Engine.StartCoroutine (routine);

		public void StopCoroutine (Coroutine routine) => routine.stopped = true;
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waitFor;
		internal int frame;
		internal bool stopped;
		internal bool over => stopped || stack.Count == 0;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	/// The player loop, which Unity runs itself: the host calls Step once a frame.
	public static class Engine
	{
		internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static int frame;

		/// <summary>
		/// Only Start, Update, coroutines and OnGUI run; there is no FixedUpdate or LateUpdate as
		/// in Unity's loop.
		/// </summary>
		public static void Step (float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var behaviour in Live ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Call (behaviour, "Start");
				}
				Call (behaviour, "Update");
			}
			foreach (var coroutine in coroutines.ToArray ()) {
				if (Ready (coroutine)) {
					Run (coroutine);
				}
			}
			coroutines.RemoveAll (coroutine => coroutine.over);
			foreach (var behaviour in Live ()) {
				// OnGUI runs once per step here, while Unity may call it several times a frame,
				// once per GUI event.
				Call (behaviour, "OnGUI");
			}
		}

		internal static void EndScene ()
		{
			coroutines.ForEach (coroutine => coroutine.stopped = true);
			coroutines.Clear ();
			behaviours.Clear ();
		}

		internal static void Awake (MonoBehaviour behaviour)
		{
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				Call (behaviour, "Awake");
			}
		}

		internal static Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine ();
			coroutine.stack.Push (routine);
			coroutines.Add (coroutine);
			Run (coroutine);
			return coroutine;
		}

		// Checked as the loop reaches each one, as a scene may end mid-frame.
		static IEnumerable<MonoBehaviour> Live ()
		{
			foreach (var behaviour in behaviours.ToArray ()) {
				if (behaviour.awoken && behaviour.gameObject.activeSelf && behaviours.Contains (behaviour)) {
					yield return behaviour;
				}
			}
		}

		static void Call (MonoBehaviour behaviour, string name) =>
			behaviour.GetType ().GetMethod (name, flags, Type.EmptyTypes)?.Invoke (behaviour, flags, null, null, null);

		static bool Ready (Coroutine coroutine)
		{
			if (coroutine.over || coroutine.frame == frame) {
				return false;
			}
			if (coroutine.waitFor is Coroutine other) {
				return other.over;
			}
			return !(coroutine.waitFor is float until) || Time.time >= until;
		}

		// Runs to the next yield; a nested IEnumerator runs in place.
		static void Run (Coroutine coroutine)
		{
			coroutine.frame = frame;
			while (!coroutine.over) {
				var routine = coroutine.stack.Peek ();
				if (!routine.MoveNext ()) {
					coroutine.stack.Pop ();
					continue;
				}
				coroutine.waitFor = routine.Current;
				if (coroutine.waitFor is IEnumerator nested) {
					coroutine.stack.Push (nested);
				} else {
					if (coroutine.waitFor is WaitForSeconds wait) {
						coroutine.waitFor = Time.time + wait.seconds;
					}
					return;
				}
			}
		}
	}
}
