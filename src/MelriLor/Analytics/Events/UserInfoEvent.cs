/*
 * Builds the "UserInfo" analytics event; its six string attributes are read from Parameters when
 * it is constructed.
 */
using MelriLor.Core;

namespace MelriLor.Analytics.Events
{
	public class UserInfoEvent : AnalyticEvent
	{
		public UserInfoEvent() : base("UserInfo")
		{
			AddString("OS", Parameters.OS);
			AddString("OS Version", Parameters.OsVersion);
			AddString("Device", Parameters.DeviceName);
			AddString("Locale", Parameters.Locale);
			// Reading this loads the ProjectConfig resource on first use.
			AddString("App", Parameters.AppShortName);
			AddString("App Version", Parameters.AppVersion);
		}
	}
}
