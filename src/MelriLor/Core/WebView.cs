using System;
using Stubs;

namespace MelriLor.Core
{
	/// <summary>
	/// An in-app browser page drawn by the device's web view; style names the close control.
	/// </summary>
	public class WebView : IDisposable
	{
		private DeviceWebView _view;

		public event Action WebViewClosed;

		public WebView(string style)
		{
			_view = new DeviceWebView(style);
			_view.Closed += OnClosed;
		}

		public void Load(Uri uri)
		{
			_view.Load(uri.AbsoluteUri);
		}

		public void Show()
		{
			_view.Show();
		}

		public void Dispose()
		{
			_view.Closed -= OnClosed;
			_view.Dispose();
		}

		private void OnClosed()
		{
			if (WebViewClosed != null) WebViewClosed();
		}
	}
}
