// Stands in for the game engine (UnityEngine): the frame loop the host and tests drive (Engine), Time,
// coroutines, script messages, Instantiate's copy and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame lasts exactly Step seconds, so Time.deltaTime is Step times timeScale in
		/// every frame (0.05 at scale 1). In Unity it is the measured length of the previous frame.
		/// </summary>
		public static float Step = 0.05f;
		public static List<string> Log = new List<string>();
		// Set by Application.Quit; the quit itself (OnApplicationQuit, PlayerPrefs written) runs at the end of the frame.
		public static bool QuitRequested { get; internal set; }

		public static string DataFolder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IdleCasinoGame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double due)> Doomed = new List<(Object, double)>();
		internal static readonly List<(Animator animator, string method, double due)> AnimationEvents = new List<(Animator, string, double)>();
		internal static double _time, _unscaledTime, _fixedTime, _fixedAccum;
		internal static int _frame;
		internal static bool _inFrame, _inFixed, _inEndOfFrame, _quitDone, _loading;

		internal class Invocation { public MonoBehaviour target; public string method; public double due; public float rate; }

		#region Driver
		public static void Frame()
		{
			if (_inFrame) return;
			_inFrame = true;
			try
			{
				double dt = Step * Time.timeScale;
				RunStarts();
				_fixedAccum += dt;
				// Every fixed step that fits into the frame runs, with no cap; Unity limits how
				// much time FixedUpdate may catch up in one frame through Time.maximumDeltaTime.
				while (Time.fixedDeltaTime > 0 && _fixedAccum >= Time.fixedDeltaTime - 1e-6)
				{
					_fixedAccum -= Time.fixedDeltaTime;
					_inFixed = true;
					Each(0);
					_inFixed = false;
					_fixedTime += Time.fixedDeltaTime;
				}
				Each(1);
				ResumeCoroutines(false);
				RunInvokes();
				RunAnimationEvents();
				Each(2);
				GUI.BeginPass();
				// OnGUI runs once per Frame here, as a single pass; Unity calls it at least twice
				// a frame, for the Layout and Repaint events, and again for each input event.
				Each(3);
				GUI.EndPass();
				// Destroyed objects are gone before the end-of-frame coroutines resume, as in the engine.
				DestroyDue(dt);
				ResumeCoroutines(true);
				DestroyDue(dt);
				Input.EndFrame();
				_time += dt;
				_unscaledTime += Step;
				_frame++;
			}
			finally { _inFrame = _inFixed = _inEndOfFrame = false; }
			if (QuitRequested && !_quitDone) Quit();
		}

		// Builds a scene as the engine loads one: the objects made in build get Awake/OnEnable only after it
		// returns, with every field already set (prefabs made and registered in it never wake).
		public static void Load(Action build)
		{
			_loading = true;
			try { build(); }
			finally { _loading = false; }
			foreach (GameObject go in Objects.ToArray())
				if (go.transform._parent == null) Refresh(go);
		}

		static void DestroyDue(double dt)
		{
			foreach (var d in Doomed.ToArray())
				if (d.due <= _time + dt + 1e-6) { Doomed.Remove(d); DestroyNow(d.obj); }
		}

		public static void Advance(float seconds)
		{
			double end = _time + seconds - 1e-6;
			int guard = (int)Math.Ceiling(seconds / Step) + 1;
			while (_time < end && (Time.timeScale > 0 || guard-- > 0)) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject go in Objects.ToArray()) MarkDestroyed(go);
			Objects.Clear(); Scripts.Clear(); Coroutines.Clear(); Invokes.Clear(); Doomed.Clear(); AnimationEvents.Clear(); Log.Clear();
			_time = _unscaledTime = _fixedTime = _fixedAccum = 0;
			_frame = 0;
			_inFrame = _inFixed = _inEndOfFrame = _quitDone = _loading = false;
			QuitRequested = false;
			Step = 0.05f;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset(); GUI.Reset(); Screen.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Application.Reset(); LayerMask.Reset(); Random.Reset();
		}

		public static List<string> TakeLog()
		{
			var lines = new List<string>(Log);
			Log.Clear();
			return lines;
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Scripts.ToArray())
				if (!mb._destroyed && mb._go.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save();
		}

		public static void Quit()
		{
			_quitDone = true;
			foreach (MonoBehaviour mb in Scripts.ToArray())
				if (!mb._destroyed && mb._go.activeInHierarchy) Send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
		#endregion

		#region Messages
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The script's own method (private too, in its class or a script base class) with argc parameters.
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (_methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
			return _methods[key] = m;
		}

		internal static object Send(Object target, string message, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), message, args.Length);
			return m == null ? null : Call(target, m, args);
		}

		static object Call(Object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// SendMessage: the one-parameter form gets the value, else the parameterless form is called.
		internal static bool Deliver(MonoBehaviour mb, string name, object value)
		{
			if (mb._destroyed) return false;
			MethodInfo m1 = FindMethod(mb.GetType(), name, 1), m0 = FindMethod(mb.GetType(), name, 0);
			MethodInfo m = value != null ? m1 ?? m0 : m0 ?? m1;
			if (m == null) return false;
			Type p = m == m0 ? null : m.GetParameters()[0].ParameterType;
			Call(mb, m, p == null ? new object[0] : new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
			return true;
		}

		static readonly string[] LoopMessages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		internal static MethodInfo[] LoopMethods(Type t) => LoopMessages.Select(m => FindMethod(t, m, 0)).ToArray();

		static void Each(int message)
		{
			foreach (MonoBehaviour mb in Scripts.ToArray())
				if (mb._started && mb._enabledState && !mb._destroyed && mb.LoopMethods[message] is MethodInfo m) Call(mb, m, Array.Empty<object>());
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				MonoBehaviour[] pending = Scripts.Where(mb => !mb._started && mb._enabledState && !mb._destroyed).ToArray();
				if (pending.Length == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb._started || !mb._enabledState || mb._destroyed) continue;
					mb._started = true;
					if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in Invokes.ToArray())
			{
				if (!Invokes.Contains(inv) || inv.due > _time + 1e-6) continue;
				if (inv.target._destroyed) { Invokes.Remove(inv); continue; }
				if (inv.rate > 0) inv.due += inv.rate; else Invokes.Remove(inv);
				Send(inv.target, inv.method);
			}
		}

		static void RunAnimationEvents()
		{
			foreach (var ev in AnimationEvents.ToArray())
			{
				if (ev.due > _time + 1e-6) continue;
				AnimationEvents.Remove(ev);
				if (ev.animator != null && ev.animator.isActiveAndEnabled) ev.animator.gameObject.SendMessage(ev.method);
			}
		}
		#endregion

		#region Activation and destruction
		// Delivers Awake/OnEnable/OnDisable to a tree whose activity may have changed (parents first).
		internal static void Refresh(GameObject go)
		{
			if (go._isAsset || go._destroyed) return;
			foreach (Component c in go._components.ToArray()) (c as MonoBehaviour)?.Refresh();
			foreach (Transform child in go.transform._children.ToArray()) Refresh(child.gameObject);
		}

		static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform._children.ToArray().SelectMany(c => Tree(c.gameObject)));

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (obj is GameObject go)
			{
				foreach (GameObject g in Tree(go).ToArray())
					foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray()) Retire(mb);
				go.transform._parent?._children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Retire(mb);
				c._go?._components.Remove(c);
				MarkComponentDestroyed(c);
			}
			else obj._destroyed = true;
		}

		static void Retire(MonoBehaviour mb)
		{
			if (mb._destroyed) return;
			if (mb._enabledState) { mb._enabledState = false; Send(mb, "OnDisable"); }
			if (mb._awoken) Send(mb, "OnDestroy");
		}

		internal static void MarkDestroyed(GameObject go)
		{
			foreach (GameObject g in Tree(go).ToArray())
			{
				Objects.Remove(g);
				g._destroyed = true;
				foreach (Component c in g._components) MarkComponentDestroyed(c);
			}
		}

		static void MarkComponentDestroyed(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Scripts.Remove(mb);
				StopCoroutines(mb, x => true);
				Invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
			}
			c._destroyed = true;
		}

		// A registered prefab leaves the scene: no messages, not found, not updated; its root reads as active.
		internal static void MakeAsset(GameObject root)
		{
			foreach (GameObject g in Tree(root).ToArray())
			{
				g._isAsset = true;
				Objects.Remove(g);
				foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>())
				{
					Scripts.Remove(mb);
					StopCoroutines(mb, x => true);
				}
			}
			root._activeSelf = true;
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner._destroyed || owner._go._isAsset || !owner._go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			Coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in Coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && which(co)) { co.done = true; Coroutines.Remove(co); }
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			_inEndOfFrame = endOfFrame;
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.done || co.endOfFrame != endOfFrame) continue;
				if (co.waitFor != null) { if (!co.waitFor.done) continue; }
				else if (_frame < co.resumeFrame || _time < co.resumeTime - 1e-5) continue;
				co.Step();
			}
			Coroutines.RemoveAll(c => c.done);
			_inEndOfFrame = false;
		}
		#endregion

		#region Instantiate
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?._go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			if (parent != null) root.transform.Reparent(parent, worldSpace);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go._activeSelf = src._activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src._components)
			{
				if (c is Transform) continue;
				var cc = (Component)New(c.GetType());
				go.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform._children)
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t._parent = go.transform;
				go.transform._children.Add(t);
			}
			return go;
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Copies every field a serializer can carry; references into the copied tree go to the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && TryCopy(f.GetValue(src), map, depth, out object v))
						f.SetValue(dst, v);
		}

		static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string) return true;
			if (value is Object o) { result = map.TryGetValue(o, out object m) ? m : o; return true; }
			Type t = value.GetType();
			if (t.IsValueType) return true;
			// Delegates are copied, and each part is retargeted to its clone when its target lies
			// in the copied tree. If any part's target is not a Unity Object, the field keeps what
			// the new object was built with. Unity's Instantiate does not carry C# delegates over.
			if (value is Delegate d)
			{
				Delegate copy = null;
				foreach (Delegate part in d.GetInvocationList())
				{
					if (part.Target != null && !(part.Target is Object)) return false;
					object target = part.Target != null && map.TryGetValue(part.Target, out object mt) ? mt : part.Target;
					copy = Delegate.Combine(copy, target == null ? Delegate.CreateDelegate(t, part.Method) : Delegate.CreateDelegate(t, target, part.Method));
				}
				result = copy;
				return true;
			}
			if (t.IsArray)
			{
				var a = (Array)value;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					if (!TryCopy(a.GetValue(i), map, depth, out object e)) return false;
					r.SetValue(e, i);
				}
				result = r;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					if (!TryCopy(item, map, depth, out object e)) return false;
					l.Add(e);
				}
				result = l;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly && depth < 10)
			{
				result = New(t);
				CopyFields(value, result, map, depth + 1);
				return true;
			}
			return false;
		}
		#endregion
	}

	public static class Time
	{
		public static float time => (float)(Engine._inFixed ? Engine._fixedTime : Engine._time);
		public static float deltaTime => Engine._inFixed ? fixedDeltaTime : Engine.Step * timeScale;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// Both unscaled values come from Step, not the clock: unscaledDeltaTime is always Step,
		/// and realtimeSinceStartup grows by Step per Frame and stands still between frames. Unity
		/// reads real elapsed time for both.
		/// </summary>
		public static float unscaledDeltaTime => Engine.Step;
		public static float realtimeSinceStartup => (float)Engine._unscaledTime;
		public static int frameCount => Engine._frame;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Every AsyncOperation here reports isDone true and progress 1 from the start, and yielding
	/// one waits a single frame like any other value. Unity's reports real loading progress and
	/// resumes the coroutine only when the operation finishes.
	/// </summary>
	public class AsyncOperation : YieldInstruction { public bool isDone => true; public float progress => 1; }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;

		// Runs until the next yield: null (and any other value) waits a frame, WaitForSeconds until that much
		// game time has passed, WaitForEndOfFrame until after OnGUI, a nested IEnumerator/Coroutine until it ends.
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { done = true; break; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; break; }
				if (done) break;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				endOfFrame = false;
				waitFor = null;
				resumeTime = 0;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				if (y is Coroutine c) { if (c.done) continue; waitFor = c; break; }
				if (y is WaitForEndOfFrame)
				{
					endOfFrame = true;
					resumeFrame = Engine._inEndOfFrame ? Engine._frame + 1 : Engine._frame;
					break;
				}
				resumeFrame = Engine._inFrame ? Engine._frame + 1 : Engine._frame;
				if (y is WaitForSeconds w) resumeTime = Engine._time + w.seconds;
				break;
			}
		}
	}
}
