using System;
using System.Collections.Generic;
using UnityEngine;
using Stubs;

namespace MelriLor.PCubed
{
	/// <summary>
	/// The link to the PCubed server. Each request carries the app version and the language header, and its reply
	/// arrives on the next frame. The connection is ready once the server has answered, and not while the server
	/// says this app version must be upgraded; then the registered ForceUpgradeHandler is shown.
	/// </summary>
	public class ServerConnection : MonoBehaviour
	{
		private readonly Queue<Action> _replies = new Queue<Action>();
		private string _languageHeader = "en-US";

		public bool IsReady { get; private set; }

		public void SetLanguageAcceptHeader(string header)
		{
			_languageHeader = header;
		}

		public void Connect()
		{
			Send("hello", null, null, null, null);
		}

		public void Send(string method, string userId, string service, string token, Action<PCubedServer.Reply> callback)
		{
			PCubedServer.Reply reply = PCubedServer.Call(Application.version, _languageHeader, method, userId, service, token);
			_replies.Enqueue(() => Receive(reply, callback));
		}

		private void Update()
		{
			// Replies sent while these are handled arrive next frame.
			for (int count = _replies.Count; count > 0; count--)
			{
				_replies.Dequeue()();
			}
		}

		private void Receive(PCubedServer.Reply reply, Action<PCubedServer.Reply> callback)
		{
			IsReady = reply.Error != PCubedServer.UpgradeRequired;
			if (!IsReady && CoreObjectManager.ForceUpgradeHandler != null)
			{
				CoreObjectManager.ForceUpgradeHandler.Show();
			}
			if (callback != null)
			{
				callback(reply);
			}
		}
	}
}
