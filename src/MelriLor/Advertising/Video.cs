using System;
using UnityEngine;

namespace MelriLor.Advertising
{
	public class Video
	{
		public enum AdState
		{
			Invalid,
			Loading,
			Ready,
			Showing,
			Finished
		}

		/// <summary>
		/// Raised once when the video stops playing; AwardUser tells whether it was watched to the end.
		/// </summary>
		public event Action<Video> Finished;

		public string Error { get; protected set; }

		public bool AwardUser { get; protected set; }

		public AdState State { get; set; }

		/// <summary>
		/// These base methods do nothing. Subclasses supply the behaviour.
		/// </summary>
		public virtual bool Show() { return false; }

		public virtual void Destroy() { }

		protected void OnFinished()
		{
			State = AdState.Finished;
			if (Finished != null) Finished(this);
		}
	}
}
