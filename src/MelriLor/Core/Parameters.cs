using UnityEngine;

namespace MelriLor.Core
{
	/// <summary>
	/// Device and app values sent along with support and analytics requests.
	/// </summary>
	public static class Parameters
	{
		public static string OS { get { return Application.platform.ToString(); } }

		public static string OsVersion { get { return SystemInfo.operatingSystem; } }

		public static string DeviceName { get { return SystemInfo.deviceModel; } }

		public static string Locale { get { return Application.systemLanguage.ToString(); } }

		public static string AppShortName { get { return ProjectConfig.Instance.AppShortName; } }

		public static string AppVersion { get { return Application.version; } }
	}
}
