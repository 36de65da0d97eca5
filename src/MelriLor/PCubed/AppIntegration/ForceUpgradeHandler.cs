using UnityEngine;

namespace MelriLor.PCubed.AppIntegration
{
	/// <summary>
	/// What the player is told when the server turns this app version away. The game supplies the texts and the
	/// store link and registers its handler as CoreObjectManager.ForceUpgradeHandler.
	/// </summary>
	public abstract class ForceUpgradeHandler
	{
		public abstract string Title { get; }

		public abstract string Body { get; }

		public abstract string Button { get; }

		public abstract string URL { get; }

		/// <summary>
		/// Shows the texts in the game's dialog; its button opens URL.
		/// </summary>
		public virtual void Show()
		{
			if (PopupDialog.Instance != null)
			{
				PopupDialog.Instance.ShowInfoDialog(Title, Body, null, () => Application.OpenURL(URL), false, Button);
			}
		}
	}
}
