// Stand-in for the Unity engine (3.x API): the host that runs the game's objects. It is not Unity:
// it keeps the scene's objects, calls their messages by name, runs coroutines, steps frames at a fixed
// time step, takes the host's input for each frame, loads scenes from builders the host registered and
// records what the GUI shows and what is logged, so that tests and the example can drive the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		// No web request leaves the machine: http(s) goes to the local bundle server (WWW.cs).
		static Player() { BundleServer.Install(); }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Component> s_components = new List<Component>();
		static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_destroy = new List<KeyValuePair<Object, double>>();
		static readonly Queue<Action> s_input = new Queue<Action>();
		static readonly List<string[]> s_sent = new List<string[]>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		internal static readonly Dictionary<string, List<Object>> s_resources = new Dictionary<string, List<Object>>();
		static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();
		static int s_loading;
		static string s_pendingLevel;
		internal static int s_frame;

		/// <summary>Seconds a frame lasts.</summary>
		public static float DeltaTime = 0.02f;
		/// <summary>Text the GUI drew in the last frame, in order; buttons as [text].</summary>
		public static readonly List<string> Screen = new List<string>();
		/// <summary>Every line logged through Debug.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Exceptions thrown by the game's messages and coroutines (also logged as errors).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Addresses given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool Quitting { get; internal set; }
		internal static bool BuildingAsset;

		/// <summary>Ends every object and forgets all registrations: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) Kill(go, false);
			s_objects.Clear(); s_components.Clear(); s_pendingAwake.Clear(); s_coroutines.Clear(); s_destroy.Clear();
			s_input.Clear(); s_sent.Clear(); s_scenes.Clear(); s_sceneOrder.Clear(); s_resources.Clear();
			Screen.Clear(); Log.Clear(); Exceptions.Clear(); OpenedURLs.Clear();
			s_loading = 0; s_pendingLevel = null; s_frame = 0; Quitting = false; BuildingAsset = false;
			Time.time = 0f; Time.deltaTime = DeltaTime;
			Input.Reset(); GUI.Reset();
			Application.loadedLevelName = string.Empty; Application.loadedLevel = 0;
			Application.systemLanguage = SystemLanguage.English; Application.dataPath = null;
			Application.internetReachability = NetworkReachability.NotReachable;
			UnityEngine.Screen.width = 1024; UnityEngine.Screen.height = 768; Random.InitState(0); AssetBundle.s_assets.Clear(); AssetBundle.s_loaded.Clear();
			WWW.ServerFolder = Environment.GetEnvironmentVariable("BUNDLE_SERVER_PATH");
			JavaClasses.Marketplace.Reset(); JavaClasses.ForcedKeyboardManager.DismissEntry(); StoreKitBinding.Reset(); Caching.CleanCache();
			JavaClasses.BFGLibAdapter.Calls.Clear(); EtceteraBinding.Calls.Clear(); EtceteraAndroid.Calls.Clear();
		}

		// ---- building scenes and assets ----

		/// <summary>Builds objects as a scene load would: their Awake and OnEnable run after build returns.</summary>
		public static void Load(Action build)
		{
			s_loading++;
			try { build(); }
			finally { s_loading--; }
			if (s_loading == 0) AwakePending();
		}
		public static void RegisterScene(string name, Action build)
		{
			s_scenes[name] = build;
			if (!s_sceneOrder.Contains(name)) s_sceneOrder.Add(name);
		}
		/// <summary>Builds an asset object (a prefab): it is not in the scene and gets no messages.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return build(); }
			finally { BuildingAsset = was; }
		}
		public static void RegisterResource(string path, Object asset)
		{
			List<Object> list;
			if (!s_resources.TryGetValue(path, out list)) s_resources[path] = list = new List<Object>();
			list.Add(asset);
		}
		internal static int SceneIndex(string name) { return s_sceneOrder.IndexOf(name); }

		// ---- input for the coming frames: each call takes one frame, in order ----

		public static void MouseDown(Vector2 screen) { s_input.Enqueue(() => Input.SetMouse(screen, true)); }
		public static void MouseMove(Vector2 screen) { s_input.Enqueue(() => Input.SetMouse(screen, Input.s_held)); }
		public static void MouseUp() { s_input.Enqueue(() => Input.SetMouse(Input.mousePosition, false)); }
		public static void Tap(Vector2 screen) { MouseDown(screen); MouseUp(); }
		public static void Touches(params Touch[] touches) { s_input.Enqueue(() => Input.s_touches = touches); }
		public static void Key(KeyCode key) { s_input.Enqueue(() => Input.s_keys.Add(key)); }
		public static void Click(string guiText) { s_input.Enqueue(() => GUI.s_click = guiText); }
		public static void Type(string text) { Type(text, 0); }
		public static void Type(string text, int field)
		{
			s_input.Enqueue(() =>
			{
				if (JavaClasses.ForcedKeyboardManager.IsOpen) JavaClasses.ForcedKeyboardManager.Type(text);
				else { GUI.s_typed = text; GUI.s_typedField = field; }
			});
		}
		/// <summary>The device keyboard's enter key.</summary>
		public static void Enter() { s_input.Enqueue(JavaClasses.ForcedKeyboardManager.Enter); }
		public static void Slide(int index, float value) { s_input.Enqueue(() => { GUI.s_slider = index; GUI.s_sliderValue = value; }); }

		/// <summary>A message from native code (UnitySendMessage): delivered at the start of the next frame.</summary>
		public static void UnitySendMessage(string objectName, string method, string arg) { s_sent.Add(new[] { objectName, method, arg }); }

		// ---- running ----

		public static void Step() { Step(1); }
		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !Quitting; i++) Frame();
		}
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / DeltaTime - 1e-4f);
			Step(Math.Max(frames, 1));
		}
		/// <summary>Steps frames until the condition holds (at most the given seconds); tells whether it did.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / DeltaTime);
			for (int i = 0; i < frames && !Quitting; i++) { if (condition()) return true; Frame(); }
			return condition();
		}

		static void Frame()
		{
			s_frame++;
			Time.deltaTime = DeltaTime;
			// Time advances by the fixed DeltaTime each frame, whatever the real clock says: with
			// 0.02, the fifth frame sees Time.time 0.1. Unity takes its time from the real clock.
			Time.time = (float)(s_frame * (double)DeltaTime);
			Input.BeginFrame();
			if (s_input.Count > 0) s_input.Dequeue()();

			foreach (string[] m in s_sent.ToArray())
			{
				s_sent.Remove(m);
				GameObject target = Find(m[0]);
				if (target) target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
				else Debug.LogError("UnitySendMessage: object " + m[0] + " not found");
			}

			foreach (MonoBehaviour b in Behaviours())
				if (!b.m_started && b.m_awoken && Live(b)) { b.m_started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Live(b)) Call(b, "Update");
			RunCoroutines();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Live(b)) Call(b, "LateUpdate");

			Screen.Clear();
			GUI.BeginFrame();
			// OnGUI runs once per behaviour per frame here. Unity calls it several times a frame,
			// once for layout and once for each event such as repaint or input.
			foreach (MonoBehaviour b in Behaviours()) if (b.m_awoken && Live(b)) { GUI.BeginBehaviour(); Call(b, "OnGUI"); }
			GUI.EndFrame();

			// Destroy requests take effect only here, after OnGUI, so an object destroyed during
			// Update still draws its GUI in this frame. Unity destroys objects before rendering,
			// ahead of OnGUI.
			ProcessDestroys();
			if (s_pendingLevel != null) LoadLevelNow();
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return s_components.OfType<MonoBehaviour>().ToArray(); }
		static void SendAll(string method, object arg) { foreach (MonoBehaviour b in Behaviours()) if (b.m_awoken && Live(b)) Call(b, method, arg); }
		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.m_gameObject.activeInHierarchy; }

		// ---- messages ----

		/// <summary>Calls a method by name on a behaviour (any visibility, 0 or 1 parameter); tells whether it had one.</summary>
		internal static bool Call(Component c, string method) { return Call(c, method, null); }
		internal static bool Call(Component c, string method, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), method, arg);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			return true;
		}

		static MethodInfo FindMethod(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!s_methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract && !list.Any(o => o.GetBaseDefinition() == mi.GetBaseDefinition()))
							list.Add(mi);
				s_methods[key] = found = list.ToArray();
			}
			MethodInfo best = null;
			foreach (MethodInfo mi in found)
			{
				ParameterInfo[] ps = mi.GetParameters();
				if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) return mi;
				if (best == null || (ps.Length == 0 && arg == null)) best = mi;
			}
			return best;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- object life ----

		internal static void Register(GameObject go) { if (!go.m_asset) s_objects.Add(go); }

		internal static void Added(Component c)
		{
			if (c.m_gameObject.m_asset) return;
			s_components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (s_loading > 0) s_pendingAwake.Add(b);
			else if (c.m_gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.m_awoken || b.m_destroyed) return;
			b.m_awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		static void AwakePending()
		{
			MonoBehaviour[] pending = s_pendingAwake.ToArray();
			s_pendingAwake.Clear();
			foreach (MonoBehaviour b in pending) if (!b.m_destroyed && b.m_gameObject.activeInHierarchy) Wake(b);
		}

		internal static void ActiveChanged(GameObject root, bool wasActive)
		{
			if (root.m_asset) return;
			bool now = root.activeInHierarchy;
			if (now == wasActive && !now) return;
			foreach (Transform t in root.transform.AllBelow())
			{
				bool active = t.gameObject.activeInHierarchy;
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.m_destroyed) continue;
					if (active && !b.m_awoken) { if (s_loading == 0) Wake(b); }
					else if (active && !wasActive && b.enabled && b.m_awoken) Call(b, "OnEnable");
					else if (!active && wasActive && b.enabled && b.m_awoken) Call(b, "OnDisable");
				}
			}
		}

		internal static void QueueDestroy(Object obj, double when) { s_destroy.Add(new KeyValuePair<Object, double>(obj, when)); }

		static void ProcessDestroys()
		{
			foreach (var d in s_destroy.ToArray())
			{
				if (d.Value > Time.time + 1e-6) continue;
				s_destroy.Remove(d);
				if (!d.Key) continue;
				if (d.Key is GameObject) Kill((GameObject)d.Key, true);
				else if (d.Key is Component) KillComponent((Component)d.Key, true);
				else d.Key.m_destroyed = true;
			}
		}

		static void Kill(GameObject go, bool messages)
		{
			foreach (Transform t in go.transform.AllBelow().Reverse()) 
				foreach (Component c in t.gameObject.m_components.ToArray().Reverse()) KillComponent(c, messages);
			foreach (Transform t in go.transform.AllBelow().ToArray()) { t.gameObject.m_destroyed = true; s_objects.Remove(t.gameObject); }
			go.transform.SetParentLocal(null);
		}

		static void KillComponent(Component c, bool messages)
		{
			if (c.m_destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (messages && b != null && b.m_awoken)
			{
				if (b.enabled && b.m_gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.m_destroyed = true;
			s_components.Remove(c);
			if (!(c is Transform)) c.m_gameObject.m_components.Remove(c);
			s_coroutines.RemoveAll(co => co.m_owner == c);
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = s_objects.FirstOrDefault(o => o.transform.parent == null && o.name == parts[0] && o.activeInHierarchy);
				if (parts.Length == 1) return root;
				Transform t = root ? root.transform.Find(parts[1]) : null;
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return s_objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && !o.m_destroyed);
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			return s_components.OfType<T>().Where(c => !c.m_destroyed && c.m_gameObject.activeInHierarchy).ToArray();
		}

		// ---- copies (Instantiate) ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is ScriptableObject)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(), original.GetType());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).m_gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool asset = BuildingAsset;
			var made = new List<Component>();
			foreach (Transform t in source.transform.AllBelow())
			{
				GameObject go = new GameObject(t.gameObject.name + (t == source.transform ? "(Clone)" : ""), asset);
				go.m_active = t.gameObject.m_active;
				go.layer = t.gameObject.layer;
				map[t.gameObject] = go;
				foreach (Component c in t.gameObject.m_components)
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.m_gameObject = go;
					go.m_components.Add(copy);
					map[c] = copy;
					made.Add(copy);
				}
				Register(go);
			}
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is Component)) continue;
				CopyFields(pair.Key, pair.Value, map, pair.Key.GetType());
				if (pair.Key is Transform)
				{
					Transform from = (Transform)pair.Key, to = (Transform)pair.Value;
					to.SetParentLocal(from == source.transform ? null : (Transform)map[from.parent]);
					to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
				}
			}
			GameObject root = (GameObject)map[source];
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (Component c in made) { c.AfterClone(); Added(c); }
			return original is GameObject ? root : (Object)map[original];
		}

		static readonly Type[] s_baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			bool engine = type.Assembly == typeof(Player).Assembly;
			for (Type t = type; t != null && !s_baseTypes.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (engine || f.IsPublic) && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), false);
					if (!serialized || f.IsInitOnly) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)v, copy = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) copy.Add(CopyValue(o, map));
				return copy;
			}
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && !v.GetType().IsValueType && v.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, copy, map, v.GetType());
				return copy;
			}
			// A value of any other reference type, such as a Dictionary in a public field, is
			// handed over as the same object, so the copy and the original share it. Unity does
			// not serialize such a field, so its copy keeps the value its own field initializer
			// gave.
			return v;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			Advance(co);
			if (!co.m_done) s_coroutines.Add(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) { s_coroutines.Remove(co); continue; }
				if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy) { co.m_done = true; s_coroutines.Remove(co); continue; }
				if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
				if (Time.time + 1e-6 < co.m_waitUntil || co.m_startFrame == s_frame) continue;
				Advance(co);
				if (co.m_done) s_coroutines.Remove(co);
			}
		}

		static void Advance(Coroutine co)
		{
			co.m_waitFor = null; co.m_waitUntil = 0;
			co.m_startFrame = s_frame;
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); more = false; co.m_stack.Clear(); }
				if (!more) { if (co.m_stack.Count > 0) co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine) { if (((Coroutine)y).m_done) continue; co.m_waitFor = (Coroutine)y; return; }
				if (y is WaitForSeconds) { co.m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds; return; }
				return;
			}
			co.m_done = true;
		}

		// ---- scenes ----

		internal static void RequestLevel(string name) { s_pendingLevel = name; }

		static void LoadLevelNow()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.Where(o => o.transform.parent == null && !o.m_keep).ToArray()) Kill(go, true);
			s_destroy.RemoveAll(d => !d.Key);
			Application.loadedLevelName = name;
			Application.loadedLevel = Math.Max(0, SceneIndex(name));
			Action build;
			if (s_scenes.TryGetValue(name, out build)) Load(build);
			else Debug.Log("Scene " + name + " has no builder: it is empty.");
			SendAll("OnLevelWasLoaded", Application.loadedLevel);
		}

		internal static void Quit()
		{
			SendAll("OnApplicationQuit", null);
			Quitting = true;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal Coroutine m_waitFor;
		internal double m_waitUntil;
		internal int m_startFrame;
		internal bool m_done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	/// <summary>
	/// Nothing in the frame loop handles this type, so a coroutine that yields it resumes on the
	/// next frame, like one that yields null. Unity resumes it after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
