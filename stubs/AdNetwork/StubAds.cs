// Stands in for the ad network SDK's banner, interstitial and video ads (see StubAdNetworkProvider).
using MelriLor.Advertising;
using UnityEngine;

namespace Stubs
{
	public class StubBanner : Banner
	{
		private const float c_height = 50f;

		public StubBanner(AdPosition position) : base(position, true)
		{
			Provider = "StubAdNetwork";
			State = AdState.Loading;
		}

		public override void Show()
		{
			if (State != AdState.Ready && State != AdState.Hidden) return;
			State = AdState.Showing;
			Height = c_height;
			Debug.Log("AdNetwork: banner showing at " + Position);
		}

		public override void Hide()
		{
			if (State != AdState.Showing) return;
			State = AdState.Hidden;
			Height = 0;
			Debug.Log("AdNetwork: banner hidden");
		}

		public override void Destroy()
		{
			State = AdState.Invalid;
			Height = 0;
			Debug.Log("AdNetwork: banner destroyed");
		}
	}

	public class StubInterstitial : Interstitial
	{
		private StubAdNetworkProvider _network;

		public StubInterstitial(StubAdNetworkProvider network)
		{
			_network = network;
			State = AdState.Loading;
		}

		public override void Show()
		{
			if (State != AdState.Ready) return;
			State = AdState.Showing;
			Debug.Log("AdNetwork: interstitial playing");
			_network.After(_network.PlaySeconds, () =>
			{
				if (State != AdState.Showing) return;
				Debug.Log("AdNetwork: interstitial finished");
				OnFinished();
			});
		}

		public override void Destroy()
		{
			State = AdState.Invalid;
		}
	}

	public class StubVideo : Video
	{
		private StubAdNetworkProvider _network;

		public StubVideo(StubAdNetworkProvider network)
		{
			_network = network;
			State = AdState.Loading;
		}

		public override bool Show()
		{
			if (State != AdState.Ready) return false;
			State = AdState.Showing;
			Debug.Log("AdNetwork: video playing");
			_network.After(_network.PlaySeconds, () =>
			{
				if (State != AdState.Showing) return;
				AwardUser = true;
				Debug.Log("AdNetwork: video finished, user awarded");
				OnFinished();
			});
			return true;
		}

		public override void Destroy()
		{
			State = AdState.Invalid;
		}
	}
}
