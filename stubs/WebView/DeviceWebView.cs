// Stands in for the device's native web view behind MelriLor.Core.WebView: keeps and logs the page it loads
// and shows; Close() is the user closing it.
using System;
using UnityEngine;

namespace Stubs
{
	public class DeviceWebView
	{
		/// <summary>The view on screen, if any.</summary>
		public static DeviceWebView Open;

		public DeviceWebView(string style)
		{
			Style = style;
		}

		public event Action Closed;

		public string Style { get; private set; }

		public string Url { get; private set; }

		public void Load(string url)
		{
			Url = url;
			Debug.Log("WebView: load " + url);
		}

		public void Show()
		{
			Open = this;
			Debug.Log("WebView: show " + Url);
		}

		public void Close()
		{
			Debug.Log("WebView: closed " + Url);
			Dispose();
			if (Closed != null) Closed();
		}

		public void Dispose()
		{
			if (Open == this) Open = null;
		}
	}
}
