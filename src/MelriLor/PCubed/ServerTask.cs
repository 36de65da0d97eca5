using System;
using System.Collections.Generic;

namespace MelriLor.PCubed
{
	/// <summary>
	/// One step of a ServerTaskMachine. Run reads and writes the machine's shared data and calls done with its
	/// outcome, at once or when a server reply arrives.
	/// </summary>
	public abstract class ServerTask
	{
		public abstract void Run(Dictionary<string, object> data, Action<bool> done);

		protected static T GetData<T>(Dictionary<string, object> data, string key) where T : class
		{
			object value;
			return data.TryGetValue(key, out value) ? value as T : null;
		}
	}
}
