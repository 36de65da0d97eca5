// Stands in for the sign-in providers that UserAuthTask asks (the device's anonymous id, the platform accounts):
// a sign-in gives this device's account with that service and a new token, which the game server checks here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	public static class SignInProvider
	{
		private static readonly Dictionary<string, string[]> _issued = new Dictionary<string, string[]>();

		public static string SignIn(string service, out string accountId)
		{
			accountId = SystemInfo.deviceUniqueIdentifier;
			string token = Guid.NewGuid().ToString("N");
			_issued[token] = new string[] { service, accountId };
			return token;
		}

		public static bool Verify(string service, string token, out string accountId)
		{
			string[] issued;
			bool valid = token != null && _issued.TryGetValue(token, out issued) && issued[0] == service;
			accountId = valid ? _issued[token][1] : null;
			return valid;
		}
	}
}
