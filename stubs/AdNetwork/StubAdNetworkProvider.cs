// Stands in for an ad network SDK and its MelriLor provider: no network. Ads load for LoadSeconds of game time,
// then are Ready; a shown interstitial or video plays for PlaySeconds and finishes, a video that played to its
// end awarding the user.
using System;
using System.Collections;
using MelriLor.Advertising;
using UnityEngine;

namespace Stubs
{
	public class StubAdNetworkProvider : AdvertisingProvider
	{
		public float LoadSeconds = 1f;
		public float PlaySeconds = 3f;

		private StubAdNetworkRunner _runner;
		private StubInterstitial _interstitial;
		private StubVideo _video;

		public override event Action InterstitialReady;
		public override event Action VideoReady;

		public override void StartSession()
		{
			Debug.Log("AdNetwork: session started");
		}

		public override void EndSession()
		{
			Debug.Log("AdNetwork: session ended");
		}

		public override string GetVersion()
		{
			return "stub 1.0";
		}

		public override Banner GetBanner(Banner.AdPosition position)
		{
			StubBanner banner = new StubBanner(position);
			After(LoadSeconds, () =>
			{
				if (banner.State != Banner.AdState.Loading) return;
				banner.State = Banner.AdState.Ready;
				Debug.Log("AdNetwork: banner ready");
			});
			return banner;
		}

		/// <summary>
		/// Loads a new interstitial unless one is loading, ready or showing.
		/// </summary>
		public override void CacheInterstitial()
		{
			if (_interstitial != null && _interstitial.State != Interstitial.AdState.Invalid && _interstitial.State != Interstitial.AdState.Finished) return;
			StubInterstitial ad = _interstitial = new StubInterstitial(this);
			After(LoadSeconds, () =>
			{
				if (ad.State != Interstitial.AdState.Loading) return;
				ad.State = Interstitial.AdState.Ready;
				Debug.Log("AdNetwork: interstitial ready");
				if (InterstitialReady != null) InterstitialReady();
			});
		}

		public override Interstitial GetInterstitial()
		{
			return _interstitial;
		}

		public override bool CanRequestVideos()
		{
			return true;
		}

		public override void CacheVideo(string placementId)
		{
			if (_video != null && _video.State != Video.AdState.Invalid && _video.State != Video.AdState.Finished) return;
			StubVideo ad = _video = new StubVideo(this);
			Debug.Log("AdNetwork: loading video for placement '" + placementId + "'");
			After(LoadSeconds, () =>
			{
				if (ad.State != Video.AdState.Loading) return;
				ad.State = Video.AdState.Ready;
				Debug.Log("AdNetwork: video ready");
				if (VideoReady != null) VideoReady();
			});
		}

		public override Video GetVideo()
		{
			return _video;
		}

		/// <summary>
		/// Runs action after seconds of game time, on a scene object the network keeps for its timers.
		/// </summary>
		public void After(float seconds, Action action)
		{
			if (_runner == null)
			{
				_runner = new GameObject("StubAdNetwork").AddComponent<StubAdNetworkRunner>();
			}
			_runner.StartCoroutine(Wait(seconds, action));
		}

		private static IEnumerator Wait(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}

	public class StubAdNetworkRunner : MonoBehaviour
	{
	}
}
