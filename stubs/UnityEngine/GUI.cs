// Stand-in for the Unity engine: immediate-mode GUI that writes labels to standard output, and scene loading.
using System;

namespace UnityEngine
{
	public class GUISkin : Object
	{
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Color contentColor;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public static class GUILayout
	{
		static string last;

		public static void BeginArea (Rect screenRect) { }

		public static void EndArea () { }

		/// <summary>
		/// Prints changed text to standard output instead of drawing it, unlike Unity.
		/// </summary>
		public static void Label (string text)
		{
			if (text != last) {
				Console.WriteLine (text);
			}
			last = text;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; private set; }

		public static void LoadLevel (string name)
		{
			Console.WriteLine ("LoadLevel " + name);
			loadedLevelName = name;
			Engine.EndScene ();
		}
	}
}
