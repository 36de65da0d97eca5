namespace MelriLor.PCubed
{
	/// <summary>
	/// A PCubed user as this device knows it: the auth service it signs in with and, once the server has logged
	/// it in, its PCubed id.
	/// </summary>
	public class User
	{
		public User(string type, string authId, string token)
		{
			PrimaryAuthService = new UserAuthService(type, authId, token);
		}

		public string PCubedID { get; internal set; }

		public UserAuthService PrimaryAuthService { get; private set; }

		public bool IsAnonymous
		{
			get { return PrimaryAuthService.Type == UserAuthService.Anonymous; }
		}
	}
}
