// Stands in for the Unity engine's player loop: scene loading, frames, coroutines, copies of prefabs,
// destruction, collisions and the screen. The host builds scenes and calls Load, Frame and Show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<(IEnumerator Routine, float Wake)> Routines = new List<(IEnumerator, float)>();
		static readonly List<(GameObject Target, float At)> Doomed = new List<(GameObject, float)>();
		static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// An object that takes no part in frames, only lends itself to Instantiate.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.IsPrefab = true;
			return prefab;
		}

		/// <summary>
		/// Replaces the scene with the one that build makes, then wakes all of it, with build's fields in place.
		/// </summary>
		public static void Load(Action build)
		{
			Objects.Clear();
			Routines.Clear();
			Doomed.Clear();
			Touching.Clear();
			Application.LevelToLoad = null;
			Application.Quitting = false;
			build();
			Awaken(Objects);
		}

		/// <summary>
		/// The components of type T on those of objects that are in play.
		/// </summary>
		internal static List<T> InPlay<T>(IEnumerable<GameObject> objects)
		{
			return objects.Where(o => o.InPlay).SelectMany(o => o.Components.OfType<T>()).ToList();
		}

		static object Send(Component component, string message, params object[] args)
		{
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static void Awaken(IEnumerable<GameObject> objects)
		{
			foreach (MonoBehaviour script in InPlay<MonoBehaviour>(objects))
			{
				// The serializer leaves public lists empty, not null.
				foreach (FieldInfo field in script.GetType().GetFields())
				{
					if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(script) == null)
					{
						field.SetValue(script, Activator.CreateInstance(field.FieldType));
					}
				}
				Send(script, "Awake");
			}
		}

		/// <summary>
		/// One frame with keys pressed: Starts of scripts new to play, Updates, due coroutines, due
		/// destruction, then collisions.
		/// </summary>
		public static void Frame(params KeyCode[] keys)
		{
			Input.Pressed = new HashSet<KeyCode>(keys);
			Time.time += Time.deltaTime;
			List<MonoBehaviour> scripts = InPlay<MonoBehaviour>(Objects);
			foreach (MonoBehaviour script in scripts.Where(s => !s.Started))
			{
				script.Started = true;
				if (Send(script, "Start") is IEnumerator routine)
				{
					Resume(routine);
				}
			}
			foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.InPlay))
			{
				Send(script, "Update");
			}
			foreach (var due in Routines.Where(r => r.Wake <= Time.time).ToList())
			{
				Routines.Remove(due);
				Resume(due.Routine);
			}
			foreach (var due in Doomed.Where(d => d.At <= Time.time).ToList())
			{
				Doomed.Remove(due);
				Remove(due.Target);
			}
			Collide();
			Input.Pressed.Clear();
		}

		static void Resume(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				Routines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.Seconds : 0)));
			}
		}

		internal static GameObject Copy(GameObject original, Vector3 position)
		{
			Dictionary<object, object> copies = new Dictionary<object, object>();
			GameObject copy = Clone(original, copies);
			copy.name += "(Clone)";
			copy.transform.position = position;
			foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				// A script's own engine state, such as whether it started, stays the copy's.
				for (Type type = pair.Key.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// References into the original point at the copy's own parts.
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out object own) ? own : value);
					}
				}
			}
			Awaken(copies.Values.OfType<GameObject>());
			return copy;
		}

		static GameObject Clone(GameObject original, Dictionary<object, object> copies)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copy.transform.position = original.transform.position;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.Components.Where(c => !(c is Transform)))
			{
				copies[component] = copy.AddComponent(component.GetType());
			}
			foreach (Transform child in original.transform.Children)
			{
				Clone(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		internal static void Destroy(GameObject target, float delay)
		{
			Doomed.Add((target, Time.time + delay));
		}

		static void Remove(GameObject target)
		{
			target.Destroyed = true;
			Objects.Remove(target);
			foreach (Transform child in target.transform.Children)
			{
				Remove(child.gameObject);
			}
		}

		/// <summary>
		/// Capsules touch while their centres are closer than their radii together, unless the layer
		/// settings keep their layers apart. A destroyed one gets and sends no message.
		/// </summary>
		static void Collide()
		{
			List<CapsuleCollider> colliders = InPlay<CapsuleCollider>(Objects);
			Touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2));
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					CapsuleCollider a = colliders[i], b = colliders[j];
					bool touch = !Physics.Ignores(a.gameObject.layer, b.gameObject.layer) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
					if (touch == Touching.Contains((a, b)))
					{
						continue;
					}
					if (touch)
					{
						Touching.Add((a, b));
					}
					else
					{
						Touching.Remove((a, b));
					}
					string message = touch ? "OnCollisionEnter" : "OnCollisionExit";
					Tell(a, message, b);
					Tell(b, message, a);
				}
			}
		}

		static void Tell(Collider target, string message, Collider other)
		{
			foreach (MonoBehaviour script in target.gameObject.Components.OfType<MonoBehaviour>())
			{
				Send(script, message, new Collision { transform = other.transform, gameObject = other.gameObject });
			}
		}

		/// <summary>
		/// There is no renderer: prints each object in play with its position and what its components show.
		/// </summary>
		public static void Show()
		{
			foreach (GameObject shown in Objects.Where(o => o.InPlay))
			{
				IEnumerable<string> parts = shown.Components.Select(c => c.Describe()).Where(d => d != null);
				Console.WriteLine(string.Join(" ", parts.Prepend(shown.transform.position.ToString()).Prepend(shown.name)));
			}
		}
	}
}
