// Stands in for the PCubed game server: keeps the users with their auth services and tokens, answers login,
// create, upgrade and attach, keeps the devices' push tokens and turns away app versions below its minimum.
// In-process; its state is kept in a file under the engine's data folder, so it outlives a start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Stubs
{
	public static class PCubedServer
	{
		public const string Anonymous = "anonymous";
		public const string TokenRejected = "token_rejected";
		public const string UpgradeRequired = "upgrade_required";

		/// <summary>
		/// Apps below this version are told to upgrade. The environment variable PCUBED_MIN_APP_VERSION sets it at
		/// start; tests and the host may set it directly.
		/// </summary>
		public static string MinimumAppVersion = Environment.GetEnvironmentVariable("PCUBED_MIN_APP_VERSION") ?? "0";

		public class AuthService { public string Type; public string ID; public string Token; }

		/// <summary>A user; the first service is the primary one.</summary>
		public class UserRecord { public string PCubedID; public List<AuthService> Services = new List<AuthService>(); }

		/// <summary>The users, and each push token with the user it was registered for (null before login).</summary>
		public class State { public List<UserRecord> Users = new List<UserRecord>(); public Dictionary<string, string> PushTokens = new Dictionary<string, string>(); }

		/// <summary>Error is null on success; PCubedID and Auth then name the user and the service of the request.</summary>
		public class Reply { public string Error; public string PCubedID; public AuthService Auth; }

		private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true };

		private static string FilePath { get { return Path.Combine(Engine.DataFolder, "PCubedServer.json"); } }

		public static State Load()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(FilePath), _json) : new State();
		}

		/// <summary>
		/// One request. method: hello, login, create, upgrade, attach or push (token is then the push token);
		/// userId names the logged-in user for upgrade, attach and push.
		/// </summary>
		public static Reply Call(string appVersion, string language, string method, string userId, string service, string token)
		{
			Reply reply = CompareVersions(appVersion, MinimumAppVersion) < 0 ? new Reply { Error = UpgradeRequired } : Handle(method, userId, service, token);
			Debug.Log("PCubed server (" + language + "): " + method + " " + service + " -> " + (reply.Error ?? reply.PCubedID ?? "ok"));
			return reply;
		}

		private static Reply Handle(string method, string userId, string service, string token)
		{
			State state = Load();
			UserRecord user = state.Users.Find(u => u.PCubedID == userId);
			if (method == "hello")
				return new Reply();
			if (method == "push")
			{
				state.PushTokens[token] = userId;
				Save(state);
				return new Reply();
			}

			// A token is good if this server issued it before or the sign-in provider vouches for it.
			AuthService known = state.Users.SelectMany(u => u.Services).FirstOrDefault(a => token != null && a.Type == service && a.Token == token);
			string accountId = known != null ? known.ID : null;
			if (known == null && !SignInProvider.Verify(service, token, out accountId))
				return new Reply { Error = TokenRejected };
			UserRecord owner = state.Users.Find(u => u.Services.Exists(a => a.Type == service && a.ID == accountId));

			if (method == "login" && owner == null)
			{
				// A device's first anonymous login makes its user.
				if (service != Anonymous)
					return new Reply { Error = "no_user" };
				state.Users.Add(owner = NewUser());
			}
			else if (method == "create")
			{
				if (owner != null)
					return new Reply { Error = "user_exists" };
				state.Users.Add(owner = NewUser());
			}
			else if (method == "upgrade" || method == "attach")
			{
				if (user == null)
					return new Reply { Error = "not_logged_in" };
				if (owner != null && owner != user)
					return new Reply { Error = "service_in_use" };
				if (method == "upgrade" && user.Services[0].Type != Anonymous)
					return new Reply { Error = "not_anonymous" };
				owner = user;
			}

			AuthService auth = owner.Services.Find(a => a.Type == service && a.ID == accountId);
			if (auth == null)
			{
				auth = new AuthService { Type = service, ID = accountId };
				owner.Services.Insert(method == "upgrade" ? 0 : owner.Services.Count, auth);
			}
			auth.Token = token;
			Save(state);
			return new Reply { PCubedID = owner.PCubedID, Auth = auth };
		}

		private static UserRecord NewUser()
		{
			return new UserRecord { PCubedID = Guid.NewGuid().ToString("N").Substring(0, 12) };
		}

		private static void Save(State state)
		{
			Directory.CreateDirectory(Engine.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(state, _json));
		}

		private static int CompareVersions(string a, string b)
		{
			int[] x = a.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
			int[] y = b.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
			for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
			{
				int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
				if (c != 0)
					return c;
			}
			return 0;
		}
	}
}
