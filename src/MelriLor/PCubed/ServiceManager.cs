/*
 * Keeps one service object per exact runtime type: adding another of that type replaces it, and
 * GetService for a base type or interface finds nothing.
 */
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed
{
	public class ServiceManager
	{
		private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

		public void AddService(object service)
		{
			_services[service.GetType()] = service;
		}

		/// <summary>
		/// Null when no such service was added.
		/// </summary>
		public T GetService<T>() where T : class
		{
			object service;
			return _services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}
	}
}
