// Stands in for the device's push notification service: hands the app this device's push token.
using UnityEngine;

namespace Stubs
{
	public static class PushService
	{
		public static string GetToken()
		{
			return "push-" + SystemInfo.deviceUniqueIdentifier;
		}
	}
}
