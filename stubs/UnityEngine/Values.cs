// Stand-in for the Unity engine: vectors, colours, rectangles, time, random numbers and maths.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float) Math.Sqrt (sqrMagnitude);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
	}

	public struct Color
	{
		public float a;
	}

	public struct Rect
	{
		public Rect (float x, float y, float width, float height) { }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		/// <summary>
		/// Always below 1 here, as System.Random.NextDouble never returns 1, while Unity's
		/// Random.value can return 1; so float Range never returns max either.
		/// </summary>
		public static float value => (float) random.NextDouble ();

		public static int Range (int min, int max) => random.Next (min, max);

		public static float Range (float min, float max) => min + (max - min) * value;
	}

	public static class Mathf
	{
		public static bool Approximately (float a, float b) => Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), float.Epsilon * 8);

		public static float Min (float a, float b) => a < b ? a : b;
	}
}
