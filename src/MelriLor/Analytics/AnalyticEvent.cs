using System.Collections.Generic;
using Stubs;

namespace MelriLor.Analytics
{
	/// <summary>
	/// A named event with typed attributes; a repeated key keeps the last value.
	/// </summary>
	public class AnalyticEvent
	{
		public AnalyticEvent(string name)
		{
			Name = name;
			Attributes = new Dictionary<string, object>();
		}

		public string Name { get; private set; }

		public Dictionary<string, object> Attributes { get; private set; }

		public void Add(string key, object value)
		{
			Attributes[key] = value;
		}

		public void AddInt(string key, int value)
		{
			Add(key, value);
		}

		public void AddDouble(string key, double value)
		{
			Add(key, value);
		}

		public void AddString(string key, string value)
		{
			Add(key, value);
		}

		public void Send()
		{
			AnalyticsBackend.Receive(this);
		}
	}
}
