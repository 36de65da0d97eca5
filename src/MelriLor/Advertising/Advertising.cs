using UnityEngine;
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Collections;

namespace MelriLor.Advertising
{
	[Serializable]
	public class SinglePlatformCollection_Providers : SinglePlatformCollection<AdvertisingProvider>
	{
	}
	
	[Serializable]
	public class PlatformSpecificCollection_Providers : PlatformSpecificCollection<SinglePlatformCollection_Providers, AdvertisingProvider>
	{
	}

	/// <summary>
	/// The static methods below go through Instance, so the singleton must exist before any of them
	/// is called.
	/// </summary>
	public class Advertising : Singleton<Advertising>
	{
		public PlatformSpecificCollection_Providers ProviderCollection;

		/// <summary>
		/// A fired event to indicate that the interstitial is ready
		/// </summary>
		public static event Action InterstitialReady;

		/// <summary>
		/// Fired when a video is ready
		/// </summary>
		public static event Action VideoReady;

		[HideInInspector]
		public List<AdvertisingProvider> Providers = new List<AdvertisingProvider>();

		private void Start()
		{
			// Replaces the list with the entries for the running platform only.
			Providers = ProviderCollection.GetCurrentPlatformEntries();
			
			Log.Debug("Platform is "+Application.platform+", num providers = "+Providers.Count);
			
			StartSession();

			foreach(AdvertisingProvider provider in Providers)
			{
				provider.InterstitialReady += HandleInterstitialReadyEvent;
				provider.VideoReady += HandleVideoReadyEvent;
			}
		}

		/// <summary>
		/// Going to background ends the session and returning starts a new one, so providers see
		/// one session per foreground stretch.
		/// </summary>
		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				EndSession();
			}
			else
			{
				StartSession();
			}
		}

		/// <summary>
		/// Notifies all providers that the app has started
		/// </summary>
		public static void StartSession()
		{
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				provider.StartSession();
			}
		}

		/// <summary>
		/// Notifies all providers that the app has stopped
		/// </summary>
		public static void EndSession()
		{
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				provider.EndSession();
			}
		}

		/// <summary>
		/// Returns a banner from the first provider that can supply one.
		/// </summary>
		/// <param name="position">Where the banner should be shown (top or bottom of the screen)</param>
		/// <returns>a banner ad</returns>
		public static Banner GetBanner(Banner.AdPosition position)
		{
			Banner banner = null;

			// Returns null when the list is empty or no provider supplies a banner.
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				banner = provider.GetBanner(position);
				if (banner != null) break;
			}
			
			return banner;
		}

		/// <summary>
		/// Caches an interstitial, after the interstital has been shown and cleaned up, this should be called
		/// to cache another one ready for the game, e.g. after cleanup, at the next level load time, etc.
		/// </summary>
		public static void CacheInterstitial()
		{
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				provider.CacheInterstitial();
			}
		}

		/// <summary>
		/// Returns a fullscreen ad, preferring the first provider whose ad is Ready.
		/// </summary>
		/// <returns>a fullscreen ad.</returns>
		public static Interstitial GetInterstitial()
		{
			Interstitial interstitial = null;

			// Stops at the first Ready ad. If none is Ready, this returns the last provider's
			// result, which may be non-null but not Ready, or null.
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				interstitial = provider.GetInterstitial();
				if (interstitial != null && interstitial.State == Interstitial.AdState.Ready) break;
			}
			
			return interstitial;
		}

		/// <summary>
		/// A private method to handle when an interstitial is ready to show from a provider,
		/// subscribers to the main ready event are then told about it.
		/// </summary>
		private void HandleInterstitialReadyEvent()
		{
			// Raised once for every ready event from any provider, so subscribers can hear it more
			// than once.
			if ( InterstitialReady != null ) InterstitialReady();
		}

		public static bool CanRequestVideos()
		{
			bool canRequest = false;

			// True if any provider can request. Every provider is still asked, with no early exit.
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				if (provider.CanRequestVideos())
				{
					canRequest = true;
				}
			}

			return canRequest;
		}

		public static void CacheVideo(string placementId)
		{
			// Every provider caches the same placement id.
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				provider.CacheVideo(placementId);
			}
		}

		public static Video GetVideo()
		{
			Video video = null;
			foreach(AdvertisingProvider provider in Instance.Providers)
			{
				video = provider.GetVideo();
				if (video != null && video.State == Video.AdState.Ready) break;
			}
			
			return video;
		}

		private void HandleVideoReadyEvent()
		{
			if ( VideoReady != null ) VideoReady();
		}
	}
}
