// Stand-in for Unity 4's UnityEngine.dll, not the engine: only the members that src/ calls, and what a
// host needs to build scenes, set input and run frames, keeping the rules in shared/ENGINE.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		public static Object Instantiate(Object o) {
			// Unity names the copy with a (Clone) suffix, while this stub keeps the template's
			// name.
			return Application.Clone((GameObject)o, null);
		}
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) {
			// The rotation is ignored here, because transforms in this stub have none.
			return Application.Clone((GameObject)o, p);
		}
		public static void Destroy(Object o) {
			// Unity also destroys a single component passed here, but this stub casts to
			// GameObject, so passing a component throws.
			if (o != null) Application.dead.Add((GameObject)o);
		}
	}

	public class GameObject : Object {
		public string tag;
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> comps = new List<Component>();
		internal bool dead;
		public GameObject(string n) {
			name = n;
			transform = AddComponent<Transform>();
			Application.roots.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal bool activeInHierarchy {
			get {
				var p = transform.parent;
				return activeSelf && (p != null ? p.gameObject.activeInHierarchy : Application.roots.Contains(this));
			}
		}
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component {
			return comps.OfType<T>().FirstOrDefault();
		}
		public void SetActive(bool s) {
			activeSelf = s;
			if (s) Application.Wake(this);
			else Application.Drop(c => !c.b.gameObject.activeInHierarchy);
		}
		public void SendMessage(string m, object a = null) {
			if (!Application.Send(this, m, a)) Debug.Log("SendMessage " + m + " has no receiver!");
		}
		public static GameObject FindGameObjectWithTag(string t) {
			return FindGameObjectsWithTag(t).FirstOrDefault();
		}
		public static GameObject[] FindGameObjectsWithTag(string t) {
			// For a tag that is not defined Unity throws, while this stub simply finds nothing.
			return Application.Live().Where(g => g.tag == t).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public string tag { get { return gameObject.tag; } }
		public new string name { get { return gameObject.name; } }
		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
		public T GetComponentInChildren<T>() where T : Component {
			// Unity returns only components on active objects, but this stub also searches
			// inactive children.
			return GetComponent<T>() ?? transform.children.Select(t => t.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}
		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void StartCoroutine(string m) {
			var c = new Co { b = this, n = m, e = (IEnumerator)Application.Call(this, m) };
			Application.cos.Add(c);
			Application.Step(c);
		}
		public void StopCoroutine(string m) {
			Application.Drop(c => c.b == this && c.n == m && c.e != null);
		}
		public void Invoke(string m, float s) {
			Application.cos.Add(new Co { b = this, n = m, at = Time.time + s, f = Application.frame });
		}
		public bool IsInvoking(string m) {
			return Application.cos.Any(c => c.b == this && c.n == m && c.e == null && !c.done);
		}
	}

	// A coroutine, or a pending Invoke when e is null.
	class Co {
		public MonoBehaviour b;
		public string n;
		public IEnumerator e;
		public float at;
		public int f;
		public bool done;
	}

	public class Transform : Component {
		internal Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();
		Transform p;
		public Transform parent {
			get { return p; }
			set {
				var w = position;
				if (p != null) p.children.Remove(this); else Application.roots.Remove(gameObject);
				p = value;
				if (p != null) p.children.Add(this); else Application.roots.Add(gameObject);
				position = w;
			}
		}
		public Vector3 position {
			// Unity applies the parent's rotation and scale, but here a child's position is only
			// the sum of the local offsets.
			get { return p == null ? localPosition : p.position + localPosition; }
			set { localPosition = p == null ? value : value - p.position; }
		}
		public Transform Find(string n) {
			// Unity's Find also accepts paths with slashes, but this one matches only the exact
			// name of a direct child.
			return children.FirstOrDefault(t => t.name == n);
		}
	}

	public class Collider : Component {
		public bool enabled = true, isTrigger;
		public float radius;
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Camera : Behaviour {
		public int cullingMask;
		public static Camera main {
			get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
		}
		public Ray ScreenPointToRay(Vector3 s) {
			// Unity projects through the camera, but here the screen x and y become the world x
			// and y and the ray points along +z.
			return new Ray { origin = new Vector3(s.x, s.y, transform.position.z), direction = new Vector3(0, 0, 1) };
		}
		public Vector3 WorldToViewportPoint(Vector3 v) {
			// Unity gives viewport coordinates from 0 to 1, but this returns the offset from the
			// camera.
			return v - transform.position;
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			return v + transform.position;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play() {
			// Plays no sound and writes the clip's name to the console instead.
			Console.WriteLine("play " + clip.name);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static float Distance(Vector3 a, Vector3 b) {
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
		public override string ToString() { return $"({x:0.0}, {y:0.0}, {z:0.0})"; }
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public struct LayerMask {
		public int value;
	}

	public class WaitForSeconds {
		public float s;
		public WaitForSeconds(float s) {
			this.s = s;
		}
	}

	public enum KeyCode { Escape }

	public static class Mathf {
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random {
		static System.Random r = new System.Random();
		public static int seed { set { r = new System.Random(value); } }
		public static int Range(int a, int b) { return r.Next(a, b); }
		public static float Range(float a, float b) { return a + (float)r.NextDouble() * (b - a); }
	}

	public static class Time {
		public static float time, timeScale = 1;
	}

	// The host sets a press or a key before a frame; the frame clears them.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool down;
		public static List<KeyCode> keys = new List<KeyCode>();
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
	}

	public static class Debug {
		public static void Log(object o) { Console.WriteLine(o); }
	}

	public static class iPhoneUtils {
		/// <summary>
		/// Writes a line instead of vibrating the device.
		/// </summary>
		public static void Vibrate() { Console.WriteLine("vibrate"); }
	}

	public static class Physics {
		// Colliders are spheres of their radius.
		public static bool Raycast(Ray r, out RaycastHit h, float max, int mask) {
			h = new RaycastHit();
			foreach (var g in Application.Live()) {
				var c = g.collider;
				if (c == null || !c.enabled || (mask & 1 << g.layer) == 0) continue;
				var d = g.transform.position - r.origin;
				float t = d.x * r.direction.x + d.y * r.direction.y + d.z * r.direction.z;
				float q = Vector3.Distance(d, r.direction * t);
				if (q > c.radius) continue;
				t -= (float)Math.Sqrt(c.radius * c.radius - q * q);
				if (t >= 0 && t <= max) {
					max = t;
					h.transform = g.transform;
				}
			}
			return h.transform != null;
		}
	}

	// Scenes, frames and the objects' life; the host sets scenes and persistentDataPath and calls Frame.
	public static class Application {
		public static string persistentDataPath;
		public static int loadedLevel;
		public static bool quit;
		public static List<Action> scenes = new List<Action>();
		public static List<GameObject> roots = new List<GameObject>();
		internal static List<GameObject> dead = new List<GameObject>();
		internal static List<Co> cos = new List<Co>();
		internal static int frame, next = -1, delay;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void LoadLevel(int i) {
			next = i;
			delay = 0;
		}
		public static void LoadLevelAsync(int i) {
			next = i;
			delay = 1;
		}
		public static void Quit() {
			// Unity closes the player, but here only the flag is set, and the host loop checks it.
			quit = true;
		}

		public static void Reset() {
			roots.Clear(); dead.Clear(); cos.Clear(); scenes.Clear(); touching.Clear(); Input.keys.Clear();
			next = -1; quit = Input.down = false;
			Time.time = 0; Time.timeScale = 1;
		}

		// Active scene objects, parents before children.
		public static List<GameObject> Live() {
			return roots.ToArray().SelectMany(Tree).ToList();
		}
		static IEnumerable<GameObject> Tree(GameObject g) {
			return g.activeSelf ? new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Tree(t.gameObject))) : new GameObject[0];
		}

		public static void Frame(float dt) {
			frame++;
			Time.time += dt * Time.timeScale;
			var bs = Live().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
			foreach (var b in bs) if (!b.started && b.enabled) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in bs) if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			foreach (var c in cos.ToArray()) if (!c.done && c.at <= Time.time && c.f < frame) {
				if (c.e != null) Step(c);
				else {
					c.done = true;
					Call(c.b, c.n);
				}
			}
			cos.RemoveAll(c => c.done);
			Touch();
			Input.down = false;
			Input.keys.Clear();
			while (dead.Count > 0) {
				var d = dead.ToArray();
				dead.Clear();
				foreach (var g in d) Kill(g);
			}
			if (next >= 0 && delay-- <= 0) Load(next);
		}

		static void Load(int i) {
			foreach (var g in roots.ToArray()) Kill(g);
			cos.Clear();
			dead.Clear();
			next = -1;
			loadedLevel = i;
			scenes[i]();
			foreach (var g in roots.ToArray()) Wake(g);
		}

		internal static void Wake(GameObject g) {
			if (!g.activeInHierarchy) return;
			foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (var t in g.transform.children.ToArray()) Wake(t.gameObject);
		}

		static void Kill(GameObject g) {
			if (g.dead) return;
			g.dead = true;
			foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
			foreach (var b in g.comps.OfType<MonoBehaviour>()) if (b.awoken) Call(b, "OnDestroy");
			Drop(c => c.b.gameObject == g);
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			else roots.Remove(g);
		}

		internal static void Drop(Func<Co, bool> p) {
			foreach (var c in cos) if (p(c)) c.done = true;
		}

		internal static GameObject Clone(GameObject o, Vector3? at) {
			var map = new Dictionary<object, object>();
			var g = Copy(o, null, map);
			foreach (var c in map.Values.OfType<Component>())
				foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.GetValue(c) is Object v && map.TryGetValue(v, out var w)) f.SetValue(c, w);
			if (at != null) g.transform.position = at.Value;
			Wake(g);
			return g;
		}
		static GameObject Copy(GameObject o, Transform up, Dictionary<object, object> map) {
			var g = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
			if (up != null) g.transform.parent = up;
			g.transform.localPosition = o.transform.localPosition;
			g.transform.localScale = o.transform.localScale;
			map[o] = g;
			map[o.transform] = g.transform;
			foreach (var c in o.comps.Skip(1)) {
				var k = c.Copy();
				k.gameObject = g;
				if (k is MonoBehaviour m) m.awoken = m.started = false;
				g.comps.Add(k);
				map[c] = k;
			}
			foreach (var t in o.transform.children) Copy(t.gameObject, g.transform, map);
			return g;
		}

		// Trigger enter: spheres of an enabled trigger and another enabled collider of another tree start to overlap.
		static void Touch() {
			var cs = Live().Select(g => g.collider).Where(c => c != null && c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++) for (int j = i + 1; j < cs.Count; j++) {
				Collider a = cs[i], b = cs[j];
				if (!(a.isTrigger || b.isTrigger) || Root(a) == Root(b)) continue;
				if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
				now.Add((a, b));
				if (touching.Contains((a, b))) continue;
				// Unity needs a Rigidbody on one side for this and also sends OnTriggerStay and
				// OnTriggerExit, but this stub sends only the enter message.
				Send(a.gameObject, "OnTriggerEnter", b);
				Send(b.gameObject, "OnTriggerEnter", a);
			}
			touching = now;
		}
		static Transform Root(Component c) {
			var t = c.transform;
			while (t.parent != null) t = t.parent;
			return t;
		}

		internal static void Step(Co c) {
			if (!(bool)Run(c.b, () => c.e.MoveNext(), false)) {
				c.done = true;
				return;
			}
			c.at = Time.time + ((c.e.Current as WaitForSeconds)?.s ?? 0);
			c.f = frame;
		}

		internal static object Call(MonoBehaviour b, string m) {
			var f = Method(b, m);
			return f == null ? null : Run(b, () => f.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null), null);
		}

		internal static bool Send(GameObject g, string m, object a) {
			bool r = false;
			foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) {
				var f = Method(b, m);
				if (f == null) continue;
				r = true;
				Run(b, () => f.Invoke(b, BindingFlags.DoNotWrapExceptions, null, f.GetParameters().Length == 0 ? null : new[] { a }, null), null);
			}
			return r;
		}

		static MethodInfo Method(MonoBehaviour b, string m) {
			return b.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		// As in Unity, a script's exception is logged and the frame goes on.
		static object Run(MonoBehaviour b, Func<object> f, object failed) {
			try {
				return f();
			} catch (Exception x) {
				Console.WriteLine(b.GetType().Name + ": " + x);
				return failed;
			}
		}
	}
}
