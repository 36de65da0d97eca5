using UnityEngine;
using MelriLor.PCubed.AppIntegration;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed
{
	/// <summary>
	/// Holds the SDK's server connection and services. They are made on first use and live on a scene object,
	/// so they go with the scene and the next use connects anew.
	/// </summary>
	public static class CoreObjectManager
	{
		private static ServerConnection _serverConnection;
		private static ServiceManager _serviceManager;

		/// <summary>
		/// Tells the player to upgrade when the server turns this app version away; the game registers its own.
		/// </summary>
		public static ForceUpgradeHandler ForceUpgradeHandler { get; set; }

		public static ServerConnection ServerConnection
		{
			get { Create(); return _serverConnection; }
		}

		public static ServiceManager ServiceManager
		{
			get { Create(); return _serviceManager; }
		}

		private static void Create()
		{
			if (_serverConnection != null)
				return;
			_serverConnection = new GameObject("PCubedServerConnection").AddComponent<ServerConnection>();
			_serviceManager = new ServiceManager();
			_serviceManager.AddService(new UserService());
			_serverConnection.Connect();
		}
	}
}
