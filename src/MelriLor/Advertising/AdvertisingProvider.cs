/*
 * Defines the contract each ad back end fills as a ScriptableObject; Advertising calls these
 * members on every provider and subscribes to both ready events.
 */
using UnityEngine;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	public abstract class AdvertisingProvider : ScriptableObject
	{
		public abstract event System.Action InterstitialReady;
		public abstract event System.Action VideoReady;

		public abstract void StartSession();
		public abstract void EndSession();
		public abstract string GetVersion();
		public abstract Banner GetBanner(Banner.AdPosition position);
		public abstract void CacheInterstitial();
		/// <summary>
		/// Advertising keeps the first non-null Ready interstitial, otherwise the last provider's
		/// result.
		/// </summary>
		public abstract Interstitial GetInterstitial();
		public abstract bool CanRequestVideos();
		public abstract void CacheVideo(string placementId);
		public abstract Video GetVideo();
	}
}
