// Stands in for the Unity engine so that the game scripts build and run outside it: objects and
// components, math, sphere colliders, input, animation state, and GUI and gizmos that record what
// they draw. Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }
		/// <summary>
		/// Only null gives false here; Unity's bool conversion also gives false for a destroyed
		/// object.
		/// </summary>
		public static implicit operator bool (Object o) => o != null;
		/// <summary>
		/// Only components are searched, so typeof(GameObject) finds nothing here, while Unity
		/// returns the game objects.
		/// </summary>
		public static Object[] FindObjectsOfType (Type type) => Host.objects.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public static Object FindObjectOfType (Type type) => FindObjectsOfType(type).FirstOrDefault();
		public override string ToString () => name;
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		public List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			// The transform is not added to components, so GetComponent<Transform>() gives null
			// here, unlike Unity, which returns it.
			transform = new Transform { name = name, gameObject = this };
			Host.objects.Add(this);
		}
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent (Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			// Unity calls Awake as soon as a component is added to an active object; here it waits
			// for the start of the next Host.Frame.
			Component component = (Component)Activator.CreateInstance(type);
			component.name = name;
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		/// <summary>
		/// Methods are looked up through Host.Invoke, which finds public ones only, whereas Unity's
		/// SendMessage also reaches private methods; a missing receiver is only printed here, where
		/// Unity logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= Host.Invoke(behaviour, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public static GameObject FindWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag (string tag) => Host.objects.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Animation animation => gameObject.animation;
		public Camera camera => gameObject.camera;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine coroutine = new Coroutine { routine = routine };
			Host.coroutines.Add(coroutine);
			Host.Step(coroutine);
			return coroutine;
		}
		public Coroutine StartCoroutine (string methodName) => Host.Call(this, GetType().GetMethod(methodName), null);
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint (Vector3 point) => position + rotation * point;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public override string ToString () => FormattableString.Invariant($"({x:F2}, {y:F2})");
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Angle (Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * 180 / MathF.PI;
		public static Vector3 Normalize (Vector3 value) => value.normalized;
		public override string ToString () => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
	}

	public struct Quaternion {
		N.Quaternion q;
		Quaternion (N.Quaternion q) { this.q = q; }
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		// The engine turns about z, then x, then y; a positive x turn tips forward downwards.
		public static Quaternion Euler (float x, float y, float z) => new Quaternion(Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z));
		static N.Quaternion Turn (float ax, float ay, float az, float degrees) => N.Quaternion.CreateFromAxisAngle(new N.Vector3(ax, ay, az), degrees * MathF.PI / 180);
		public static Quaternion LookRotation (Vector3 forward) {
			Vector3 f = forward.normalized;
			return Euler(-Degrees(MathF.Asin(f.y)), Degrees(MathF.Atan2(f.x, f.z)), 0);
		}
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
		public static Quaternion Inverse (Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.q));
		public static Vector3 operator * (Quaternion rotation, Vector3 v) {
			N.Vector3 turned = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), rotation.q);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1f, 1f))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
			}
		}
		static float Degrees (float radians) => (radians * 180 / MathF.PI % 360 + 360) % 360;
	}

	public static class Mathf {
		public static float Clamp01 (float value) => Math.Clamp(value, 0f, 1f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range (int min, int max) => random.Next(min, max);
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts a fixed 0.02 s here, so Time.time is the frame count × 0.02 (frame 50
		/// gives 1.0); in Unity deltaTime is measured and varies.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => Host.frame * deltaTime;
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString () => FormattableString.Invariant($"({x}, {y}, {width}, {height})");
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0, 1);
		public static Color yellow => new Color(1, 1, 0, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public override string ToString () => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");
	}

	// Colliders are spheres around their object's position.
	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class CharacterController : Collider {
		/// <summary>
		/// Unity's SimpleMove also applies gravity, stops at colliders and returns whether the
		/// controller is grounded; here the y part is dropped and the object moves by speed × 0.02
		/// with no collision.
		/// </summary>
		public void SimpleMove (Vector3 speed) => transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Transform transform;
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		public static bool Linecast (Vector3 start, Vector3 end, int layerMask = -1) => Linecast(start, end, out RaycastHit hit, layerMask);
		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = -1) => Cast(new Ray(start, end - start), (end - start).magnitude, layerMask, out hit);
		public static bool Raycast (Ray ray, out RaycastHit hit) => Cast(ray, float.PositiveInfinity, -1, out hit);

		// The nearest sphere that the line enters within length; one that holds the start is not hit.
		static bool Cast (Ray ray, float length, int layerMask, out RaycastHit hit) {
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider))) {
				Vector3 offset = ray.origin - collider.transform.position;
				float b = Vector3.Dot(offset, ray.direction), c = offset.sqrMagnitude - collider.radius * collider.radius;
				if ((layerMask & 1 << collider.gameObject.layer) == 0 || c <= 0 || b * b < c)
					continue;
				float distance = -b - MathF.Sqrt(b * b - c);
				if (distance >= 0 && distance <= length && distance < hit.distance)
					hit = new RaycastHit { transform = collider.transform, point = ray.origin + ray.direction * distance, distance = distance, collider = collider };
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null && c.enabled);
		// World units a pixel spans at a depth of one unit.
		float PixelSize => MathF.Tan(fieldOfView * MathF.PI / 360) / (Screen.height / 2f);
		public Ray ScreenPointToRay (Vector3 point) => new Ray(transform.position, transform.rotation * new Vector3((point.x - Screen.width / 2f) * PixelSize, (point.y - Screen.height / 2f) * PixelSize, 1));
		public Vector3 WorldToScreenPoint (Vector3 point) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			return new Vector3(local.x / local.z / PixelSize + Screen.width / 2f, local.y / local.z / PixelSize + Screen.height / 2f, local.z);
		}
	}

	public static class Screen {
		public const int width = 800, height = 600;
		public static bool showCursor = true;
	}

	public enum KeyCode { I }

	// Set by the host's console for one frame at a time; mousePosition has y up, as in the engine.
	public static class Input {
		internal static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
		internal static bool[] held = new bool[3], pressed = new bool[3], released = new bool[3];
		internal static Vector3 movement;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown (string name) => down.Contains(name);
		public static bool GetKeyUp (KeyCode key) => up.Contains(key.ToString().ToLowerInvariant());
		public static bool GetButtonDown (string buttonName) => buttonName == "Fire1" && pressed[0];
		public static bool GetMouseButton (int button) => held[button];
		public static bool GetMouseButtonUp (int button) => released[button];
		public static float GetAxis (string axisName) => axisName == "Mouse X" ? movement.x : axisName == "Mouse Y" ? movement.y : 0;
		internal static void EndFrame () {
			down.Clear();
			up.Clear();
			pressed = new bool[3];
			released = new bool[3];
			movement = Vector3.zero;
		}
	}

	public enum WrapMode { Default, Once, Loop }

	// Clips are art: any name gives a blank state, and playing tells which one plays.
	public class Animation : Behaviour {
		public WrapMode wrapMode;
		public string playing;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>
		/// An unknown clip name gives a new blank state here; Unity returns null.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : states[name] = new AnimationState();
		public void CrossFade (string animation) => playing = animation;
		public void Stop () => playing = null;
	}

	public class AnimationState {
		public WrapMode wrapMode;
		public int layer;
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class GUIText : Behaviour {
		public string text;
	}

	public class GUIContent {
		public string text;
		public Texture image;
		public GUIContent (string text, Texture image) { this.text = text; this.image = image; }
		public override string ToString () => text.Trim() + " " + Host.Format(image);
	}

	// Draws nothing: each call is recorded, with its rect on the screen, for the host to list.
	public static class GUI {
		public delegate void WindowFunction (int id);
		public static List<string> drawn = new List<string>();
		static Vector2 origin;

		static Rect Record (string call, Rect position, object content) {
			Rect onScreen = new Rect(origin.x + position.x, origin.y + position.y, position.width, position.height);
			drawn.Add(call + " " + onScreen + " " + Host.Format(content));
			return onScreen;
		}
		public static void Label (Rect position, object content) => Record("Label", position, content);
		public static void DrawTexture (Rect position, Texture image) => Record("DrawTexture", position, image);
		/// <summary>
		/// The style argument is ignored and nothing is drawn here.
		/// </summary>
		public static bool Button (Rect position, object content, string style = "button") {
			Rect r = Record("Button", position, content);
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return Input.released.Contains(true) && x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}
		public static Rect Window (int id, Rect clientRect, WindowFunction func, string text) {
			Record("Window", clientRect, text);
			origin = new Vector2(clientRect.x, clientRect.y);
			func(id);
			origin = new Vector2();
			return clientRect;
		}
	}

	public static class Gizmos {
		public static Color color;
		public static List<string> drawn = new List<string>();
		public static void DrawLine (Vector3 from, Vector3 to) => drawn.Add("Line " + color + " " + from + " " + to);
		public static void DrawWireSphere (Vector3 center, float radius) => drawn.Add("WireSphere " + color + " " + center + " " + Host.Format(radius));
	}

	public static class Debug {
		public static void Log (object message) => Host.Out.WriteLine(message);
		/// <summary>
		/// Empty here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end) { }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel (int index) => Host.levelToLoad = index;
	}
}
