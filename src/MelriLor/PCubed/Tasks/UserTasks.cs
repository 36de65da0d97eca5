using System;
using System.Collections.Generic;
using MelriLor.PCubed.Services;
using Stubs;

namespace MelriLor.PCubed.Tasks
{
	/// <summary>
	/// Sends the credentials of the data's "user" (its primary service and token) through DoLoginAction; a failure
	/// leaves the server's error under "error".
	/// </summary>
	public abstract class UserLoginTaskBase : ServerTask
	{
		public const string c_dataUser = "user";
		public const string c_dataService = "service";
		public const string c_dataError = "error";

		public override void Run(Dictionary<string, object> data, Action<bool> done)
		{
			UserAuthService auth = GetData<User>(data, c_dataUser).PrimaryAuthService;
			DoLoginAction((success, error) =>
			{
				if (!success)
				{
					data[c_dataError] = error;
				}
				done(success);
			}, auth.Type, auth.Token);
		}

		protected abstract void DoLoginAction(UserService.UserServiceCallback callback, string service, string token);
	}

	public class UserLoginTask : UserLoginTaskBase
	{
		protected override void DoLoginAction(UserService.UserServiceCallback callback, string service, string token)
		{
			CoreObjectManager.ServiceManager.GetService<UserService>().Login(callback, service, token);
		}
	}

	public class UserLoginCreateAuthenticatedUserTask : UserLoginTaskBase
	{
		protected override void DoLoginAction(UserService.UserServiceCallback callback, string service, string token)
		{
			CoreObjectManager.ServiceManager.GetService<UserService>().CreateUser(callback, service, token);
		}
	}

	/// <summary>
	/// Attaches the data's "user" service to the logged-in user.
	/// </summary>
	public class UserAttachServiceTask : UserLoginTaskBase
	{
		protected override void DoLoginAction(UserService.UserServiceCallback callback, string service, string token)
		{
			CoreObjectManager.ServiceManager.GetService<UserService>().AttachService(callback, service, token);
		}
	}

	/// <summary>
	/// Keeps the stored "user"; with none, signs in this device's anonymous user.
	/// </summary>
	public class UserGetUserForAutoLoginTask : ServerTask
	{
		public override void Run(Dictionary<string, object> data, Action<bool> done)
		{
			if (GetData<User>(data, UserLoginTaskBase.c_dataUser) == null)
			{
				data[UserLoginTaskBase.c_dataUser] = UserAuthTask.SignIn(UserAuthService.Anonymous);
			}
			done(true);
		}
	}

	/// <summary>
	/// Signs in with the data's "service" (else the service of its "user", else anonymous) and puts the signed-in
	/// user under "user".
	/// </summary>
	public class UserAuthTask : ServerTask
	{
		public override void Run(Dictionary<string, object> data, Action<bool> done)
		{
			string service = GetData<string>(data, UserLoginTaskBase.c_dataService);
			User user = GetData<User>(data, UserLoginTaskBase.c_dataUser);
			if (service == null)
			{
				service = user != null ? user.PrimaryAuthService.Type : UserAuthService.Anonymous;
			}
			data[UserLoginTaskBase.c_dataUser] = SignIn(service);
			done(true);
		}

		public static User SignIn(string service)
		{
			string accountId;
			string token = SignInProvider.SignIn(service, out accountId);
			return new User(service, accountId, token);
		}
	}

	/// <summary>
	/// Succeeds when the last login failed because the server turned its token away, so a new sign-in can help.
	/// </summary>
	public class UserLoginCheckTokenFailureTask : ServerTask
	{
		public override void Run(Dictionary<string, object> data, Action<bool> done)
		{
			done(GetData<string>(data, UserLoginTaskBase.c_dataError) == PCubedServer.TokenRejected);
		}
	}

	public class UserIsAnonymousUserLoggedIn : ServerTask
	{
		public override void Run(Dictionary<string, object> data, Action<bool> done)
		{
			User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
			done(user != null && user.IsAnonymous);
		}
	}
}
