/*
 * Stand-in for the Unity engine, not Unity itself: the objects, game objects and the components
 * that the game scripts use, headless and plain. Nothing is drawn or heard; each component keeps
 * the state the scripts set and read. The frame loop that drives them is in Engine.cs.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in memory: every new GameObject joins Engine's object list
	/// with its own Transform, and Destroy, Instantiate, Invoke and the finds all work through
	/// Engine's static lists.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool m_destroyed;

		internal virtual bool IsAlive()
		{
			return !m_destroyed;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object p_a, Object p_b)
		{
			bool aliveA = !ReferenceEquals(p_a, null) && p_a.IsAlive();
			bool aliveB = !ReferenceEquals(p_b, null) && p_b.IsAlive();
			return aliveA && aliveB ? ReferenceEquals(p_a, p_b) : aliveA == aliveB;
		}

		public static bool operator !=(Object p_a, Object p_b)
		{
			return !(p_a == p_b);
		}

		public static implicit operator bool(Object p_object)
		{
			return p_object != null;
		}

		public override bool Equals(object p_other)
		{
			return ReferenceEquals(this, p_other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object p_object)
		{
			Engine.s_toDestroy.Add(p_object);
		}

		public static Object Instantiate(Object p_original)
		{
			// Unity's Instantiate copies any Object, and for a component it copies the component's
			// game object; this stub casts to GameObject, so passing a component throws
			// InvalidCastException.
			Transform original = ((GameObject)p_original).transform;
			return Instantiate(p_original, original.position, original.rotation);
		}

		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation)
		{
			return Engine.Clone((GameObject)p_original, p_position, p_rotation);
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in Engine.s_objects)
			{
				// Unity returns every matching component, several from one game object if it has
				// several; this stub takes only the first one GetComponent finds on each game
				// object.
				T component = gameObject.GetComponent<T>();
				if (gameObject.activeInHierarchy && component != null)
				{
					found.Add(component);
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		public int layer;

		public GameObject(string p_name)
		{
			name = p_name;
			Engine.s_objects.Add(this);
			transform = new Transform { m_gameObject = this };
			m_components.Add(transform);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		public bool activeInHierarchy
		{
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool p_value)
		{
			m_active = p_value;
			Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.m_gameObject = this;
			m_components.Add(component);
			Engine.AwakeTree(this);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in m_components)
			{
				if (component is T found && !component.m_destroyed)
				{
					return found;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			CollectComponents(found);
			return found.ToArray();
		}

		void CollectComponents<T>(List<T> p_found) where T : class
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in m_components)
			{
				if (component is T found)
				{
					p_found.Add(found);
				}
			}
			foreach (Transform child in transform.m_children)
			{
				child.gameObject.CollectComponents(p_found);
			}
		}

		public static GameObject Find(string p_name)
		{
			return Engine.s_objects.Find(p_object => p_object.name == p_name && p_object && p_object.activeInHierarchy);
		}

		public void SendMessage(string p_method, object p_value = null)
		{
			foreach (MonoBehaviour behaviour in m_components.FindAll(p_component => p_component is MonoBehaviour))
			{
				Engine.Send(behaviour, p_method, p_value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		internal override bool IsAlive()
		{
			return !m_destroyed && m_gameObject.IsAlive();
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public Collider collider
		{
			get { return m_gameObject.GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return m_gameObject.GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return m_gameObject.GetComponent<Rigidbody>(); }
		}

		public AudioSource audio
		{
			get { return m_gameObject.GetComponent<AudioSource>(); }
		}

		internal Component CloneFor(GameObject p_gameObject)
		{
			Component copy = (Component)MemberwiseClone();
			copy.m_gameObject = p_gameObject;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		public void Invoke(string p_method, float p_delay)
		{
			Engine.s_invokes.Add((this, p_method, Time.time + p_delay));
		}
	}

	/// <summary>
	/// Keeps the parent for the hierarchy; positions are world positions, not relative to it.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		Transform m_parent;

		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (m_parent != null)
				{
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if (value != null)
				{
					value.m_children.Add(this);
				}
			}
		}

		public void Rotate(Vector3 p_axis, float p_angle)
		{
			rotation = rotation * Quaternion.AngleAxis(p_angle, p_axis);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(BoxCollider p_other)
		{
			// Unity's box colliders turn with the transform's rotation; this test compares
			// axis-aligned boxes and ignores rotation.
			Vector3 distance = transform.position + center - p_other.transform.position - p_other.center;
			Vector3 reach = (Extent() + p_other.Extent()) * 0.5f;
			return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y && Math.Abs(distance.z) < reach.z;
		}

		Vector3 Extent()
		{
			Vector3 scale = transform.localScale;
			return new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z));
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color;
	}

	public enum ForceMode
	{
		Impulse
	}

	/// <summary>
	/// A body of mass 1 without gravity: an impulse adds to the velocity, and the frame loop moves
	/// the body by it.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 p_force, ForceMode p_mode)
		{
			velocity = velocity + p_force;
		}
	}

	/// <summary>
	/// Nothing is drawn: the effect only keeps the object it sits on.
	/// </summary>
	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;
		public Color backgroundColor;

		public Camera()
		{
			main = this;
		}

		/// <summary>
		/// The camera added last, which is the scene's one.
		/// </summary>
		public static Camera main { get; private set; }

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Nothing is heard: a source plays from Play until Stop, and each Play is listed in Played for
	/// the host to show.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public static readonly List<AudioSource> Played = new List<AudioSource>();
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Played.Add(this);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
