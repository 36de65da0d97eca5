using Stubs;

namespace MelriLor.PCubed
{
	/// <summary>
	/// A sign-in of a user: the service (anonymous for this device alone), the account id there and the token.
	/// </summary>
	public class UserAuthService
	{
		public const string Anonymous = PCubedServer.Anonymous;

		public UserAuthService(string type, string id, string token)
		{
			Type = type;
			ID = id;
			Token = token;
		}

		public string Type { get; private set; }

		public string ID { get; private set; }

		public string Token { get; private set; }
	}
}
