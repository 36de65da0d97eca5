using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Stubs;

namespace MelriLor.Notifications
{
	/// <summary>
	/// Registers this device for push notifications: hands the device's push token to the PCubed server, with the
	/// logged-in user if any, and once the server has it stores the flag that makes later starts register again.
	/// </summary>
	public class PushNotifications
	{
		private const string c_profileKeyDeviceRegisteredForPush = "DEV_push_registered";

		private static PushNotifications _instance;

		public static PushNotifications Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PushNotifications();
				}
				return _instance;
			}
		}

		public void RegisterDevice()
		{
			User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
			CoreObjectManager.ServerConnection.Send("push", user != null ? user.PCubedID : null, null, PushService.GetToken(), reply =>
			{
				if (reply.Error == null)
				{
					KeyValueStorage.SetValue(c_profileKeyDeviceRegisteredForPush, true);
				}
			});
		}
	}
}
