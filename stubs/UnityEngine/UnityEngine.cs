// Stands in for the Unity engine, which does not run here: only what src/ calls, plus Engine,
// which plays the engine's part (the scene and its frames).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };

		// The shortest rotation that turns fromDirection onto toDirection.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			float w = 1 + Vector3.Dot(a, b);
			Vector3 axis = Vector3.Cross(a, b);
			if (w < 1e-6f) // opposite directions: half a turn about any axis square to fromDirection
			{
				w = 0;
				axis = Vector3.Cross(a, new Vector3(1, 0, 0));
				if (axis.magnitude < 1e-6f) axis = Vector3.Cross(a, new Vector3(0, 1, 0));
			}
			float n = MathF.Sqrt(w * w + Vector3.Dot(axis, axis));
			return new Quaternion { x = axis.x / n, y = axis.y / n, z = axis.z / n, w = w / n };
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public enum KeyCode { M }
	public enum ForceMode { Impulse }
	public enum SendMessageOptions { DontRequireReceiver }

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class Object
	{
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }
		/// <summary>
		/// Only a null check here, unlike Unity, whose operator also gives false for an object that
		/// has been destroyed.
		/// </summary>
		public static implicit operator bool(Object obj) => obj != null;

		// The earliest removal time asked for wins.
		public static void Destroy(GameObject obj, float t = 0) => obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);

		/// <summary>
		/// Copies only the name and tag, with no components, and keeps the name as it is, unlike
		/// Unity, which clones every component and appends "(Clone)" to the name.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal float destroyAt = float.PositiveInfinity;
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
		/// is set.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// Calls the method, public or not, on every script of this object and of its parents.
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (MonoBehaviour script in t.gameObject.components.OfType<MonoBehaviour>())
					Engine.Call(script, methodName, value);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		/// <summary>
		/// Setting parent leaves position untouched, and position never follows the parent, unlike
		/// Unity, where a child moves with its parent.
		/// </summary>
		public Transform parent;
		public Vector3 forward => rotation * Vector3.forward;
		public Transform root => parent == null ? this : parent.root;
	}

	public class MonoBehaviour : Component { internal bool started; }

	public class Material : Object { }

	public class Renderer : Component { public Material material; }

	public class AudioSource : Component { public bool mute; }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		/// <summary>
		/// The mode is ignored and velocity never moves the object here, unlike Unity, where the
		/// physics step moves a body by its velocity; for Impulse the change of force divided by
		/// mass matches Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force * (1 / mass);
	}

	public class SphereCollider : Component { public float radius = 0.5f; }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Transform transform;
		public Rigidbody rigidbody;
	}

	public static class Physics
	{
		// The nearest sphere that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = float.PositiveInfinity;
			foreach (SphereCollider sphere in Engine.objects.SelectMany(o => o.components.OfType<SphereCollider>()))
			{
				Vector3 toOrigin = origin - sphere.transform.position;
				float b = Vector3.Dot(toOrigin, d), c = Vector3.Dot(toOrigin, toOrigin) - sphere.radius * sphere.radius;
				float distance = -b - MathF.Sqrt(b * b - c); // NaN when the line misses the sphere
				if (c > 0 && distance >= 0 && distance <= maxDistance && distance < nearest)
				{
					nearest = distance;
					hitInfo.point = origin + d * distance;
					hitInfo.normal = (hitInfo.point - sphere.transform.position).normalized;
					hitInfo.transform = sphere.transform;
					hitInfo.rigidbody = sphere.GetComponent<Rigidbody>();
				}
			}
			return nearest <= maxDistance;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		internal static KeyCode[] keysDown = new KeyCode[0];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();

		public static void Step(float deltaTime, params KeyCode[] keysDown)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.keysDown = keysDown;
			List<MonoBehaviour> scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in scripts)
				Call(script, "Update");
			objects.RemoveAll(o => o.destroyAt <= Time.time);
		}

		internal static void Call(MonoBehaviour script, string methodName, params object[] args)
		{
			script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
		}
	}
}
