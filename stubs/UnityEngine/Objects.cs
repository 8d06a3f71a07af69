// Stands in for the Unity engine: game objects and the components that the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Copy((GameObject) original, position);
		}

		public static void Destroy(Object obj, float t = 0)
		{
			Engine.Destroy((GameObject) obj, t);
		}

		public static T FindObjectOfType<T>()
		{
			return Engine.InPlay<T>(Engine.Objects).FirstOrDefault();
		}
	}

	public class Sprite : Object
	{
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public readonly List<Component> Components = new List<Component>();
		public readonly Transform transform;
		internal bool IsPrefab, Destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		/// <summary>
		/// Takes part in frames: not destroyed, active with its parents, and not a prefab or a prefab's child.
		/// </summary>
		internal bool InPlay => !Destroyed && activeSelf && (transform.parent == null ? !IsPrefab : transform.parent.gameObject.InPlay);

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			return Components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component) Activator.CreateInstance(type);
			component.gameObject = this;
			Components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		/// <summary>
		/// What the screen would show of this component, or null for nothing.
		/// </summary>
		internal virtual string Describe()
		{
			return null;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		internal readonly List<Transform> Children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform = value;
				value.Children.Add(this);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Started;
	}

	public class Collider : Component
	{
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public Transform transform;
		public GameObject gameObject;
	}

	/// <summary>
	/// There are no speakers here: Play prints one line naming the sound.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("sound " + gameObject.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
