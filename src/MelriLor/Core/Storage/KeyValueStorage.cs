using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace MelriLor.Core.Storage
{
	/// <summary>
	/// Values kept on the device across starts, in a file under the app's data folder. Each value is
	/// stored with its type name, so it comes back as the type it was set with.
	/// </summary>
	public static class KeyValueStorage
	{
		private const string c_fileName = "KeyValueStorage.json";

		private static Dictionary<string, object> _values;
		private static string _path;
		private static DateTime _fileTime;

		private static Dictionary<string, object> Values
		{
			get
			{
				// Re-read when the data folder or the file changed since it was last read or written.
				string path = Path.Combine(Application.persistentDataPath, c_fileName);
				if (_values == null || path != _path || File.GetLastWriteTimeUtc(path) != _fileTime)
				{
					_values = new Dictionary<string, object>();
					_path = path;
					_fileTime = File.GetLastWriteTimeUtc(path);
					if (File.Exists(path))
					{
						var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
						foreach (var entry in stored)
						{
							_values[entry.Key] = Convert.ChangeType(entry.Value[1], Type.GetType(entry.Value[0]), CultureInfo.InvariantCulture);
						}
					}
				}
				return _values;
			}
		}

		public static object GetValue(string key, object defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Stores and writes at once; a null value removes the key.
		/// </summary>
		public static void SetValue(string key, object value)
		{
			if (value == null)
			{
				Values.Remove(key);
			}
			else
			{
				Values[key] = value;
			}
			Flush();
		}

		public static bool TryGetValue<T>(string key, out T value)
		{
			object stored;
			if (Values.TryGetValue(key, out stored) && stored is T)
			{
				value = (T)stored;
				return true;
			}
			value = default(T);
			return false;
		}

		public static bool Contains(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Flush()
		{
			var stored = new Dictionary<string, string[]>();
			foreach (var entry in Values)
			{
				stored[entry.Key] = new string[] { entry.Value.GetType().FullName, Convert.ToString(entry.Value, CultureInfo.InvariantCulture) };
			}
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonSerializer.Serialize(stored));
			_fileTime = File.GetLastWriteTimeUtc(_path);
		}
	}
}
