// Stands in for the game engine (UnityEngine): animator, audio, particles, camera and colliders (state only, no drawing,
// sound or physics), and the Android Java bridge (java.util.Locale answered from this machine's culture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[Serializable] class AnimationEvent { public string trigger, method; public float delay; }
		[SerializeField] List<AnimationEvent> _events = new List<AnimationEvent>();
		[NonSerialized] readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		// Every trigger set and state played, in order.
		[NonSerialized] public readonly List<string> Triggers = new List<string>();
		public float speed = 1;

		// After SetTrigger(trigger), delay seconds of game time later, the method is sent to this object.
		public void AddEvent(string trigger, string methodName, float delay) => _events.Add(new AnimationEvent { trigger = trigger, method = methodName, delay = delay });

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			foreach (AnimationEvent e in _events.Where(e => e.trigger == name))
				Engine.AnimationEvents.Add((this, e.method, Engine._time + e.delay));
		}
		/// <summary>
		/// This does nothing here, whereas Unity clears a trigger that is still pending. The
		/// Triggers log and any events already queued are left as they are.
		/// </summary>
		public void ResetTrigger(string name) { }
		/// <summary>
		/// Layer and normalizedTime are ignored. The state name is only logged as a trigger, which
		/// also queues the events registered under that name. Unity switches to the state directly.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => SetTrigger(stateName);
		public void SetBool(string name, bool value) => _parameters[name] = value;
		public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && (bool)v;
		public void SetFloat(string name, float value) => _parameters[name] = value;
		public float GetFloat(string name) => _parameters.TryGetValue(name, out object v) ? (float)v : 0;
		public void SetInteger(string name, int value) => _parameters[name] = value;
		public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) ? (int)v : 0;
	}

	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 60;
	}

	public class AudioClip : Object
	{
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop, playOnAwake = true;
		[NonSerialized] bool _playing;
		[NonSerialized] int _startFrame;
		[NonSerialized] double _end;

		// Playing from Play until Stop, the clip's length has passed (unless looping) or the source is disabled.
		public bool isPlaying => _playing && isActiveAndEnabled && (loop || Engine._frame == _startFrame || Engine._time < _end);

		public void Play() => Start(clip);
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) => Start(oneShot);
		public void Stop() => _playing = false;

		void Start(AudioClip c)
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			_playing = true;
			_startFrame = Engine._frame;
			_end = Engine._time + (c == null ? 0 : c.length / Math.Max(Math.Abs(pitch), 0.01f));
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool _playing;
		/// <summary>
		/// This stays true until Stop is called or the object goes inactive. Unity's system also
		/// stops by itself once a non-looping duration ends and its particles are gone.
		/// </summary>
		public bool isPlaying => _playing && gameObject.activeInHierarchy;

		public void Play(bool withChildren = true) => Set(withChildren, p => p._playing = true);
		public void Stop(bool withChildren = true) => Set(withChildren, p => p._playing = false);

		void Set(bool withChildren, Action<ParticleSystem> change)
		{
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) change(p);
			else change(this);
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return h == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string _className;
		readonly CultureInfo _locale;

		/// <summary>
		/// Nothing is created and args are ignored. Calls other than the Locale ones log a warning
		/// and return default instead of reaching Java as they do in Unity.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { _className = className; }
		internal AndroidJavaObject(CultureInfo locale) { _className = "java.util.Locale"; _locale = locale; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (_locale != null && typeof(T) == typeof(string) && LocaleCall(methodName) is string s) return (T)(object)s;
			Debug.LogWarning($"AndroidJavaObject: {_className}.{methodName} is not available");
			return default;
		}
		public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (_className == "java.util.Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(CultureInfo.CurrentCulture);
			Debug.LogWarning($"AndroidJavaClass: {_className}.{methodName} is not available");
			return default;
		}
		public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);
		public T Get<T>(string fieldName) => Call<T>(fieldName);
		public T GetStatic<T>(string fieldName) => CallStatic<T>(fieldName);
		public void Dispose() { }

		// Java's Locale: language "en", country "US", toString "en_US". The invariant culture reads as English.
		string LocaleCall(string method)
		{
			string[] parts = _locale.Name.Split('-');
			string language = _locale.Name == "" ? "en" : parts[0];
			string country = parts.Skip(1).LastOrDefault(p => p.Length == 2 || p.Length == 3)?.ToUpperInvariant() ?? "";
			switch (method)
			{
				case "toString": return country == "" ? language : language + "_" + country;
				case "getLanguage": return language;
				case "getCountry": return country;
				case "getDisplayName": return _locale.DisplayName;
				case "getDisplayLanguage": return (_locale.IsNeutralCulture || _locale.Name == "" ? _locale : _locale.Parent).DisplayName;
				case "getISO3Language": return _locale.ThreeLetterISOLanguageName;
				default: return null;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
