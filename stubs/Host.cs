// Stands in for the Unity engine's player loop and editor: builds the level, runs it in fixed 1/50 s
// frames and reads console commands, one a line, that give the input and list what the level holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public static TextWriter Out = Console.Out;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame, levelToLoad = -1;
		static Action[] levels;
		static GameObject underMouse;

		public static void Load (params Action[] buildLevels) {
			levels = buildLevels;
			Application.LoadLevel(0);
			LoadPendingLevel();
		}

		static void LoadPendingLevel () {
			if (levelToLoad < 0)
				return;
			objects.Clear();
			coroutines.Clear();
			underMouse = null;
			Application.loadedLevel = levelToLoad;
			levelToLoad = -1;
			levels[Application.loadedLevel]();
		}

		public static void Frame () {
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken)) {
				behaviour.awoken = true;
				Invoke(behaviour, "Awake", null);
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
				behaviour.started = true;
				Invoke(behaviour, "Start", null);
			}
			MouseEvents();
			// Broadcast ignores enabled, so a disabled behaviour still gets Update, LateUpdate and
			// OnGUI here; Unity skips them.
			Broadcast("Update");
			foreach (Coroutine coroutine in coroutines.ToList())
				if (!coroutine.done && coroutine.frame != frame && !(coroutine.routine.Current is Coroutine waited && !waited.done))
					Step(coroutine);
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			GUI.drawn.Clear();
			// OnGUI runs once a frame here; Unity may call it several times a frame, once per GUI
			// event.
			Broadcast("OnGUI");
			frame++;
			Input.EndFrame();
			LoadPendingLevel();
		}

		static List<MonoBehaviour> Behaviours () => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static void Broadcast (string message) {
			foreach (MonoBehaviour behaviour in Behaviours())
				Invoke(behaviour, message, null);
		}

		// The ray from the main camera through the pointer picks the object that the mouse is over.
		static void MouseEvents () {
			Camera camera = Camera.main;
			GameObject over = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
			if (underMouse != null && underMouse != over)
				underMouse.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
			underMouse = over;
			if (over == null)
				return;
			over.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetButtonDown("Fire1"))
				over.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Step (Coroutine coroutine) {
			coroutine.frame = frame;
			try {
				coroutine.done = !coroutine.routine.MoveNext();
			} catch (Exception e) {
				Debug.Log(e);
				coroutine.done = true;
			}
		}

		// Calls the named method with the value, or without it where the method takes none.
		internal static bool Invoke (MonoBehaviour behaviour, string methodName, object value) {
			// GetMethod(string) finds only public methods, so a private Awake, Update or message
			// handler is never called here; Unity calls them whatever their access.
			MethodInfo method = behaviour.GetType().GetMethod(methodName);
			if (method == null)
				return false;
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 0)
				Call(behaviour, method, null);
			else
				Call(behaviour, method, new[] { value is IConvertible && parameters[0].ParameterType.IsPrimitive ? Convert.ChangeType(value, parameters[0].ParameterType) : value });
			return true;
		}

		// A method that returns IEnumerator runs as a coroutine; an error is logged, as the engine does.
		internal static Coroutine Call (MonoBehaviour behaviour, MethodInfo method, object[] arguments) {
			try {
				if (method.Invoke(behaviour, arguments) is IEnumerator routine)
					return behaviour.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
			return new Coroutine { done = true };
		}

		public static void Run (TextReader input) {
			string line;
			while ((line = input.ReadLine()) != null) {
				try {
					Command(line);
				} catch (Exception e) {
					Out.WriteLine("error: " + e.Message);
				}
			}
		}

		public static void Command (string line) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			Out.WriteLine("> " + line.Trim());
			switch (words[0]) {
			case "frames":
				for (int i = int.Parse(words[1]); i > 0; i--)
					Frame();
				break;
			case "key":
				Input.down.Add(words[1]);
				Frame();
				Input.up.Add(words[1]);
				Frame();
				break;
			case "mouse":
				Input.mousePosition = new Vector3(Number(words[1]), Screen.height - Number(words[2]), 0);
				break;
			case "point":
				Vector3 point = Camera.main.WorldToScreenPoint(Find(words[1]).transform.position);
				Input.mousePosition = new Vector3(point.x, point.y, 0);
				break;
			case "click":
				int button = words.Length > 1 ? int.Parse(words[1]) : 0;
				Input.pressed[button] = Input.held[button] = true;
				Frame();
				Input.held[button] = false;
				Input.released[button] = true;
				Frame();
				break;
			case "drag":
				Input.held[1] = true;
				Input.movement = new Vector3(Number(words[1]), -Number(words[2]), 0);
				Input.mousePosition += Input.movement;
				Frame();
				Input.held[1] = false;
				Input.released[1] = true;
				Frame();
				break;
			case "move":
				Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
				break;
			case "send":
				Find(words[1]).SendMessage(words[2], words.Length > 3 ? int.Parse(words[3]) : null);
				break;
			case "show":
				foreach (GameObject g in objects.Where(g => words.Length == 1 || g.name == words[1])) {
					Out.WriteLine(g.name + " at " + g.transform.position + " facing " + g.transform.TransformDirection(Vector3.forward));
					foreach (Component c in g.components)
						Out.WriteLine("  " + c.GetType().Name + string.Concat(c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => " " + f.Name + "=" + Format(f.GetValue(c)))));
				}
				break;
			case "gui":
				Out.WriteLine(string.Join(Environment.NewLine, GUI.drawn));
				break;
			case "gizmos":
				Gizmos.drawn.Clear();
				Find(words[1]).SendMessage("OnDrawGizmosSelected", null, SendMessageOptions.DontRequireReceiver);
				Out.WriteLine(string.Join(Environment.NewLine, Gizmos.drawn));
				break;
			default:
				Out.WriteLine("unknown command: " + words[0]);
				break;
			}
		}

		static float Number (string word) => float.Parse(word, CultureInfo.InvariantCulture);

		static GameObject Find (string name) => objects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object named " + name);

		public static string Format (object value) {
			if (value == null)
				return "null";
			if (value is IFormattable formattable)
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			if (value is IEnumerable items && !(value is string))
				return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
			return value.ToString();
		}
	}
}
