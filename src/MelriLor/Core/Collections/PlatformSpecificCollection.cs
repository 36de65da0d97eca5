using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core.Collections
{
	/// <summary>
	/// The entries configured for one platform.
	/// </summary>
	[Serializable]
	public class SinglePlatformCollection<T>
	{
		public RuntimePlatform Platform;
		public List<T> Entries = new List<T>();
	}

	[Serializable]
	public class PlatformSpecificCollection<TCollection, T> where TCollection : SinglePlatformCollection<T>
	{
		public List<TCollection> Collections = new List<TCollection>();

		/// <summary>
		/// A new list of every entry listed for the running platform, in order.
		/// </summary>
		public List<T> GetCurrentPlatformEntries()
		{
			List<T> entries = new List<T>();
			foreach (TCollection collection in Collections)
			{
				if (collection.Platform == Application.platform)
				{
					entries.AddRange(collection.Entries);
				}
			}
			return entries;
		}
	}
}
