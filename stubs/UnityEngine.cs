// Stand-in for the Unity engine: only the members the game's scripts call, plus World, the frame loop,
// contacts and scene loading that the host (example/) drives. No rendering, no rigidbodies, no physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		bool active = true;
		internal readonly List<Component> components = new();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			World.objects.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public bool CompareTag(string tag) => this.tag == tag;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (activeInHierarchy)
				World.Send(component, "Awake");
			return component;
		}

		// calls the method of that name on every component, private ones included
		public void SendMessage(string methodName, object value = null)
		{
			// A name that no component defines does nothing here; Unity's SendMessage by default
			// logs an error when no receiver is found.
			foreach (Component component in components.ToArray())
				World.Send(component, methodName, value);
		}

		public static GameObject Find(string name) => World.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => World.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public static void Destroy(GameObject obj) => World.destroyed.Add(obj);
		public static void DontDestroyOnLoad(GameObject target) => World.kept.Add(target);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Console.Error.WriteLine(message);
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Euler(0, 0, -parent.rotation.eulerAngles.z) * (value - parent.position);
		}
	}

	// the world of live objects, and the frame that the host runs
	public static class World
	{
		public static readonly List<GameObject> objects = new();
		internal static readonly HashSet<GameObject> destroyed = new(), kept = new();
		static HashSet<(Collider2D, Collider2D)> touching = new();

		internal static void Send(Component component, string name, object value = null)
		{
			MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
		}

		// an empty world, as on entering play mode
		public static void Reset()
		{
			objects.Clear();
			destroyed.Clear();
			kept.Clear();
			touching.Clear();
			SceneManager.Reset();
			Cursor.visible = true;
			InputSystem.Gamepad.all.Clear();
			InputSystem.Mouse.current = new();
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			List<Behaviour> behaviours = objects.SelectMany(o => o.components).OfType<Behaviour>().ToList();
			foreach (Behaviour behaviour in behaviours)
				if (!behaviour.started && behaviour.isActiveAndEnabled)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			foreach (Behaviour behaviour in behaviours)
				if (behaviour.isActiveAndEnabled)
					Send(behaviour, "Update");
			Contacts();
			objects.RemoveAll(o => Under(o, destroyed));
			destroyed.Clear();
			if (SceneManager.next != null)
			{
				objects.RemoveAll(o => !Under(o, kept));
				SceneManager.Loaded();
			}
		}

		static bool Under(GameObject o, HashSet<GameObject> roots) => roots.Contains(o) || (o.transform.parent != null && Under(o.transform.parent.gameObject, roots));

		// every collider is a circle: a pair that starts to overlap sends its enter message to both objects
		static void Contacts()
		{
			// Unity reports a contact only when one of the pair has a Rigidbody2D and also sends
			// stay and exit messages; here any two active, enabled colliders count and only enter
			// messages are sent.
			List<Collider2D> colliders = objects.SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
			HashSet<(Collider2D, Collider2D)> now = new();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					object Contact(Collider2D other) => trigger ? other : new Collision2D { gameObject = other.gameObject };
					if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius || !now.Add((a, b)) || touching.Contains((a, b)))
						continue;
					a.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", Contact(b));
					b.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", Contact(a));
				}
			touching = now;
		}
	}

	public class Collider2D : Behaviour
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color white => new Color(1, 1, 1, 1);
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class SpriteRenderer : Behaviour
	{
		public Color color = Color.white;
		public Material material = new();
	}

	// the screen centre shows the camera's position, at a fixed number of pixels a world unit
	public class Camera : Behaviour
	{
		public static readonly Vector2 screenCentre = new Vector2(400, 300);
		public const float pixelsPerUnit = 50;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + (position - screenCentre) / pixelsPerUnit;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Application
	{
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public const float Infinity = float.PositiveInfinity;
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Abs(float f) => MathF.Abs(f);

		public static float DeltaAngle(float current, float target)
		{
			float delta = (target - current) % 360;
			return delta > 180 ? delta - 360 : delta < -180 ? delta + 360 : delta;
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		/// <summary>
		/// eulerAngles keeps the angles as given, so z can be negative or over 360, where Unity's
		/// eulerAngles always reads back in 0 to 360.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

		// turns a point about the z axis
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float angle = rotation.eulerAngles.z / Mathf.Rad2Deg;
			return new Vector3(point.x * MathF.Cos(angle) - point.y * MathF.Sin(angle), point.x * MathF.Sin(angle) + point.y * MathF.Cos(angle), point.z);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) => (this.x, this.y) = (x, y);

		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public void Normalize() => this = magnitude > 0 ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		// closes the gap over about smoothTime, keeping the velocity
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			// Unlike Unity's spring-damped SmoothDamp, each call covers the fraction deltaTime /
			// smoothTime of the gap: smoothTime 0.1 at 0.02 s a frame moves a fifth of the way.
			currentVelocity = (target - current) / MathF.Max(smoothTime, Time.deltaTime);
			return current + currentVelocity * Time.deltaTime;
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		static string active;
		internal static string next;

		public static Scene GetActiveScene() => new Scene { name = active };
		public static void LoadScene(string sceneName) => next = sceneName;

		internal static void Reset() => active = next = null;

		internal static void Loaded()
		{
			active = next;
			next = null;
			sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine.InputSystem
{
	// an action reads what the host's device set, once enabled
	public class InputAction
	{
		public object value;
		bool enabled;

		/// <summary>
		/// The name is ignored here; Unity's InputAction keeps it as its name.
		/// </summary>
		public InputAction(string name)
		{
		}

		public void Enable() => enabled = true;
		/// <summary>
		/// A stored value of another type reads as default here, where Unity's ReadValue throws
		/// when the type does not match the control.
		/// </summary>
		public TValue ReadValue<TValue>() where TValue : struct => enabled && value is TValue v ? v : default;
	}

	public class Gamepad
	{
		public static readonly List<Gamepad> all = new();
	}

	public class Vector2Control
	{
		public Vector2 value;
		public Vector2 ReadValue() => value;
	}

	public class Mouse
	{
		public static Mouse current = new();
		public readonly Vector2Control position = new();
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

		void Awake() => current = this;
	}
}
