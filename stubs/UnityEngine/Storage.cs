// Stands in for the game engine (UnityEngine): PlayerPrefs, Resources, Application, SystemInfo, Debug and WWW helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, tvOS = 31
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
		Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store _store;
		static string FilePath => Path.Combine(Engine.DataFolder, "PlayerPrefs.json");

		static Store Prefs
		{
			get
			{
				if (_store != null) return _store;
				_store = new Store();
				if (File.Exists(FilePath))
				{
					try { _store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Options) ?? new Store(); }
					catch (Exception e) { Debug.LogError("PlayerPrefs could not be read: " + e.Message); }
				}
				return _store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { DeleteKey(key); Prefs.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Prefs.strings[key] = value ?? ""; }
		public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		public static void DeleteKey(string key) { Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key); }
		public static void DeleteAll() => _store = new Store();

		public static void Save()
		{
			if (_store == null) return;
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(_store, Options));
			File.Move(tmp, FilePath, true);
		}

		internal static void Reset() => _store = null;
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
		public byte[] bytes => (byte[])_bytes.Clone();
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, TextAsset> _texts = new Dictionary<string, TextAsset>();
		public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		// The prefab becomes an asset: out of the scene, its scripts get no messages until it is instantiated.
		public static void RegisterPrefab(string path, Object prefab)
		{
			_prefabs[path] = prefab;
			GameObject go = prefab as GameObject ?? (prefab as Component)?.gameObject;
			if (go != null) Engine.MakeAsset(go);
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (_prefabs.TryGetValue(path, out Object o) && o != null)
			{
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			}
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
		}

		static TextAsset LoadText(string path)
		{
			if (_texts.TryGetValue(path, out TextAsset cached)) return cached;
			string full = Path.Combine(Folder, path), dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			return _texts[path] = new TextAsset(File.ReadAllBytes(file)) { name = name };
		}

		/// <summary>
		/// Frees nothing in this stub and hands back a fresh operation, unlike Unity, which unloads
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		internal static void Reset()
		{
			foreach (Object o in _prefabs.Values)
			{
				GameObject go = o as GameObject ?? (o as Component)?.gameObject;
				if (go != null) Engine.MarkDestroyed(go);
			}
			_prefabs.Clear();
			_texts.Clear();
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.example.game";
		/// <summary>
		/// Fixed values here. In Unity, isEditor is true inside the editor, and isPlaying is false
		/// there outside play mode.
		/// </summary>
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static string persistentDataPath => Engine.DataFolder;
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>
		/// Only records the link and logs it, unlike Unity, which opens it in the device's browser
		/// or handler app.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Engine.Log.Add("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			if (!Engine._inFrame && !Engine._quitDone) Engine.Quit();
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentCulture;
				string lang = c.TwoLetterISOLanguageName;
				if (lang == "zh") return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO")
					? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				if (lang == "iv") return SystemLanguage.English;
				string[] table = ("af Afrikaans ar Arabic eu Basque be Belarusian bg Bulgarian ca Catalan cs Czech da Danish nl Dutch en English "
					+ "et Estonian fo Faroese fi Finnish fr French de German el Greek he Hebrew hu Hungarian is Icelandic id Indonesian "
					+ "it Italian ja Japanese ko Korean lv Latvian lt Lithuanian nb Norwegian nn Norwegian no Norwegian pl Polish "
					+ "pt Portuguese ro Romanian ru Russian sr SerboCroatian hr SerboCroatian bs SerboCroatian sk Slovak sl Slovenian "
					+ "es Spanish sv Swedish th Thai tr Turkish uk Ukrainian vi Vietnamese").Split(' ');
				for (int i = 0; i < table.Length; i += 2)
					if (table[i] == lang) return Enum.Parse<SystemLanguage>(table[i + 1]);
				return SystemLanguage.Unknown;
			}
		}

		internal static void Reset()
		{
			platform = RuntimePlatform.Android;
			version = "1.0";
			identifier = "com.example.game";
			OpenedURLs.Clear();
		}
	}

	public static class SystemInfo
	{
		// Kept in the data folder, so it stays the same for one device's storage.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Engine.DataFolder, "device-id.txt");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, id);
				return id;
			}
		}
		/// <summary>
		/// A fixed text with the OS architecture, unlike Unity, which reports the device's hardware
		/// model.
		/// </summary>
		public static string deviceModel => "Console host (" + RuntimeInformation.OSArchitecture + ")";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log.Add(message?.ToString() ?? "Null");
		/// <summary>
		/// The context object is dropped here, where Unity uses it to point at that object in the
		/// editor's console.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Engine.Log.Add("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Engine.Log.Add("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Engine.Log.Add("Exception: " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	public class WWW
	{
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
