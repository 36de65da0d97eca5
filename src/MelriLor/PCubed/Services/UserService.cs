namespace MelriLor.PCubed.Services
{
	/// <summary>
	/// The user calls to the PCubed server. A login or upgrade makes the user the server answers with the current
	/// user; the callback gets the outcome and the server's error.
	/// </summary>
	public class UserService
	{
		public delegate void UserServiceCallback(bool success, string error);

		public User CurrentUser { get; private set; }

		public void Login(UserServiceCallback callback, string service, string token)
		{
			Request("login", true, callback, service, token);
		}

		public void CreateUser(UserServiceCallback callback, string service, string token)
		{
			Request("create", false, callback, service, token);
		}

		/// <summary>
		/// Makes the service the primary one of the logged-in anonymous user.
		/// </summary>
		public void UpgradeUser(UserServiceCallback callback, string service, string token)
		{
			Request("upgrade", true, callback, service, token);
		}

		public void AttachService(UserServiceCallback callback, string service, string token)
		{
			Request("attach", false, callback, service, token);
		}

		private void Request(string method, bool setsCurrentUser, UserServiceCallback callback, string service, string token)
		{
			string userId = CurrentUser != null ? CurrentUser.PCubedID : null;
			CoreObjectManager.ServerConnection.Send(method, userId, service, token, reply =>
			{
				if (reply.Error == null && setsCurrentUser)
				{
					CurrentUser = new User(reply.Auth.Type, reply.Auth.ID, reply.Auth.Token) { PCubedID = reply.PCubedID };
				}
				callback(reply.Error == null, reply.Error);
			});
		}
	}
}
