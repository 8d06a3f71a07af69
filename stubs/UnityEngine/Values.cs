// Stands in for the Unity engine: vectors, maths, time, input, the application and the attributes that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 Way = target - current;
			float Length = Way.magnitude;
			if (Length <= maxDistanceDelta || Length == 0)
			{
				return target;
			}
			float Part = maxDistanceDelta / Length;
			return new Vector3(current.x + Way.x * Part, current.y + Way.y * Part, current.z + Way.z * Part);
		}

		public override string ToString()
		{
			return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public static class Mathf
	{
		/// <summary>
		/// Rounds half to even, as the engine does.
		/// </summary>
		public static int RoundToInt(float f)
		{
			return (int) Math.Round(f);
		}
	}

	public static class Random
	{
		static readonly System.Random Source = new System.Random();

		/// <summary>
		/// From min up to but not including max.
		/// </summary>
		public static int Range(int min, int max)
		{
			return Source.Next(min, max);
		}
	}

	/// <summary>
	/// Game time runs a fixed step a frame, a power of two so that whole seconds add up exactly.
	/// </summary>
	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 32;
	}

	public enum KeyCode
	{
		Space, Alpha1, Alpha2, Alpha3, Q, W, E, A, S, D,
		Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9
	}

	public static class Input
	{
		internal static HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return Pressed.Contains(key);
		}
	}

	/// <summary>
	/// LoadLevel and Quit only ask; the host loads LevelToLoad and ends on Quitting.
	/// </summary>
	public static class Application
	{
		public static string LevelToLoad;
		public static bool Quitting;

		public static void LoadLevel(string name)
		{
			LevelToLoad = name;
		}

		public static void Quit()
		{
			Quitting = true;
		}
	}

	public static class Physics
	{
		static readonly HashSet<(int, int)> Ignored = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			Ignored.Add((layer1, layer2));
			Ignored.Add((layer2, layer1));
		}

		internal static bool Ignores(int layer1, int layer2)
		{
			return Ignored.Contains((layer1, layer2));
		}
	}

	public class WaitForSeconds
	{
		public readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
