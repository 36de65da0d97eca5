/*
 * Base ad whose Show and Destroy do nothing. A subclass calls OnFinished, which sets State to
 * Finished before raising Finished, so handlers see the final state.
 */
using System;
using UnityEngine;

namespace MelriLor.Advertising
{
	public class Interstitial
	{
		public enum AdState
		{
			Invalid,
			Loading,
			Ready,
			Showing,
			Finished
		}

		public event Action<Interstitial> Finished;

		public string Error { get; protected set; }

		public AdState State { get; set; }

		public virtual void Show() { }

		public virtual void Destroy() { }

		protected void OnFinished()
		{
			State = AdState.Finished;
			if (Finished != null) Finished(this);
		}
	}
}
