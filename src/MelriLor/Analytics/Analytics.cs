namespace MelriLor.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// A new event describing this user's device and app, to send at start.
		/// </summary>
		public static Events.UserInfoEvent UserInfoEvent()
		{
			return new Events.UserInfoEvent();
		}
	}
}
