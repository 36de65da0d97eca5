// Stands in for the game engine (UnityEngine): objects, game objects, components, scripts and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int _nextId;
		[NonSerialized] readonly int _id = ++_nextId;
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => _id;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && this == null;
		public override int GetHashCode() => _id;
		public override string ToString() => $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj != null) Engine.Doomed.Add((obj, Engine._time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which marks the target so that loading a new
		/// scene does not destroy it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		// Only objects active in the scene are found (not prefabs or other assets).
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go._components.Where(type.IsInstanceOfType));
			}
			return found.ToArray();
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true, _isAsset;
		int _layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, so CompareTag only compares strings; Unity instead
		/// reports an error when a tag that is not defined in the project's tag list is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer
		{
			get => _layer;
			set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else _layer = value; }
		}
		public bool CompareTag(string t) => tag == t;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			if (c is MonoBehaviour mb && !_isAsset) Engine.Scripts.Add(mb);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			(c as MonoBehaviour)?.Refresh();
			return c;
		}

		public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => _components.Where(type.IsInstanceOfType).ToArray();

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform._children.ToArray())
				foreach (GameObject go in child.gameObject.Tree(includeInactive)) yield return go;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components.Where(type.IsInstanceOfType)).ToArray();
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t._parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject._components) if (c is T found) return found;
			return default;
		}

		// Calls the named method (private ones too) on every script of this object.
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour mb in _components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Deliver(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in Tree(false).ToArray())
				foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
					received |= Engine.Deliver(mb, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy || go.name != parts[0] || (name.StartsWith("/") && go.transform._parent != null)) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;
		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;
		public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
		public string tag { get => _go.tag; set => _go.tag = value; }
		public bool CompareTag(string t) => _go.CompareTag(t);

		public T GetComponent<T>() => _go.GetComponent<T>();
		public Component GetComponent(Type type) => _go.GetComponent(type);
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public Component[] GetComponents(Type type) => _go.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => _go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => _go.GetComponentInParent<T>(includeInactive);

		public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => _go.BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		// True between the OnEnable and OnDisable the engine delivered.
		[NonSerialized] internal bool _enabledState;

		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; (this as MonoBehaviour)?.Refresh(); }
		}
		public bool isActiveAndEnabled => this is MonoBehaviour ? _enabledState : m_Enabled && _go != null && _go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _started;
		[NonSerialized] MethodInfo[] _loopMethods;
		internal MethodInfo[] LoopMethods => _loopMethods ??= Engine.LoopMethods(GetType());

		// Delivers Awake (once, when first active), then OnEnable/OnDisable as activity changes.
		internal void Refresh()
		{
			if (_destroyed || _go == null || _go._isAsset || Engine._loading) return;
			bool active = _go.activeInHierarchy;
			if (active && !_awoken)
			{
				_awoken = true;
				Engine.Send(this, "Awake");
				active = !_destroyed && _go.activeInHierarchy;
			}
			bool should = active && enabled;
			if (should && !_enabledState) { _enabledState = true; Engine.Send(this, "OnEnable"); }
			else if (!should && _enabledState) { _enabledState = false; Engine.Send(this, "OnDisable"); }
			if (!_go.activeInHierarchy) Engine.StopCoroutines(this, c => true);
		}

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 1) is MethodInfo m1 && value != null ? m1 : Engine.FindMethod(GetType(), methodName, 0) ?? Engine.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.Invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine._time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine._time + time, rate = repeatRate });
		public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.target == this);
		public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.target == this && i.method == methodName);
		public bool IsInvoking() => Engine.Invokes.Any(i => i.target == this);
		public bool IsInvoking(string methodName) => Engine.Invokes.Any(i => i.target == this && i.method == methodName);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError($"Instance of {type.Name} couldn't be created.");
				return null;
			}
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Send(so, "Awake");
			Engine.Send(so, "OnEnable");
			return so;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
		Quaternion _localRotation = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get => _localRotation; set => _localRotation = Quaternion.Normalize(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation. Unity approximates lossyScale
		/// from the whole world matrix, so the two can differ under a rotated parent with
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}
		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root => _parent == null ? this : _parent.root;
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool wasActive = _go.activeInHierarchy;
			if (!Reparent(p, worldPositionStays)) return;
			if (wasActive != _go.activeInHierarchy) Engine.Refresh(_go);
		}
		internal bool Reparent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return false;
			for (Transform t = p; t != null; t = t._parent) if (ReferenceEquals(t, this)) return false;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = p == null ? scale : Divide(scale, p.lossyScale);
			}
			return true;
		}

		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				cur = cur._children.FirstOrDefault(c => c.name == part);
				if (cur == null) return null;
			}
			return cur;
		}
		public Transform FindChild(string n) => Find(n);
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
	}

	public struct LayerMask
	{
		static readonly string[] Builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		static string[] _names = (string[])Builtin.Concat(new string[24]).ToArray();
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		// Layer names are project settings; a name the scripts use is given the next free user layer.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = Array.IndexOf(_names, layerName);
			if (i >= 0) return i;
			// Unity itself gives -1 for any name not defined in its settings. Here only a full
			// table, with user layers 8 to 31 all taken, gives -1.
			i = Array.IndexOf(_names, null, 8);
			if (i >= 0) _names[i] = layerName;
			return i;
		}
		internal static void Reset() => _names = Builtin.Concat(new string[24]).ToArray();
	}

	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8) { } public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// Both constructors discard their arguments, where Unity's attribute keeps the menu path and
	/// order for its editor's component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}
