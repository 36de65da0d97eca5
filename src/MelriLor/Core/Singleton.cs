using UnityEngine;

namespace MelriLor.Core
{
	/// <summary>
	/// Base for scene components that exist once; Instance finds the active one in the scene.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}
	}
}
