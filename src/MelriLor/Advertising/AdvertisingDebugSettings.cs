/*
 * Holds advertising debug switches as a ScriptableObject asset: flags that turn banners,
 * interstitials and videos on immediately or off, a flag for unlimited videos, and four string
 * fields for phone and tablet banner and interstitial ads. Each string field carries a labelled
 * set of preset values through ConfigValueMetaData attributes. The asset only stores data; it has
 * no methods of its own.
 */
using UnityEngine;
using MelriLor.Core.Settings;

namespace MelriLor.Advertising
{
	public class AdvertisingDebugSettings : ScriptableObject
	{
		/// <summary>
		/// EnableBannersImmediately, EnableInterstitialsImmediately and EnableVideosImmediately
		/// give one switch per ad kind that Advertising exposes.
		/// </summary>
		public bool EnableBannersImmediately;

		public bool EnableInterstitialsImmediately;

		public bool EnableVideosImmediately;

		public bool EnableKiipImmediately;

		public bool EnableUnlimitedVideos;
		
		/// <summary>
		/// The Disable flags cover the same three ad kinds as the Enable flags; all are independent
		/// fields, so the asset itself puts no limit on setting both for one kind.
		/// </summary>
		public bool DisableBanners;

		public bool DisableInterstitials;

		public bool DisableVideos;

		/// <summary>
		/// Each attribute pairs a label with a preset value for this field; phone and tablet fields
		/// keep separate preset sets.
		/// </summary>
		[ConfigValueMetaData("Default", "")]
		[ConfigValueMetaData("iAd", "0a349be46c584a709f75fa641e415cef")]
		[ConfigValueMetaData("Admob", "47a8110d8b1944d3b442a67d9158204f")]
		[ConfigValueMetaData("Millenial", "d638c7546f384f9d8a931c61ff43bc13")]
		[ConfigValueMetaData("MRAID", "9fbaf63c5cf742a0bf2cc23794cc4e8e")]
		[ConfigValueMetaData("HTML", "86489c0559c245d8a669b8e7eab41d44")]
		public string PhoneBannerAd;
		
		[ConfigValueMetaData("Default", "")]
		[ConfigValueMetaData("iAd", "3ce4073b451f44b6a9c2ab63f85ee429")]
		[ConfigValueMetaData("Admob", "944c80491baa4841a45708caeba78852")]
		[ConfigValueMetaData("Millenial", "5fbe666e145d49cf9f6161063758b074")]
		[ConfigValueMetaData("HTML", "6887aebcfb50444c80de2701d7d199ff")]
		[ConfigValueMetaData("MRAID", "817a8e75a59b4b3ba193a1e3b408c2b2")]
		public string TabletBannerAd;
		
		/// <summary>
		/// The interstitial fields carry a different label set from the banner fields.
		/// </summary>
		[ConfigValueMetaData("Default", "")]
		[ConfigValueMetaData("Admob", "056c358c22ee41ccb7944629496c7cf2")]
		[ConfigValueMetaData("Millenial", "e9118e7d731e4518b7ff1af34f47bee6")]
        [ConfigValueMetaData("HTML", "b52fe2f0380e4fe9ad28877c72c5553d")]
		[ConfigValueMetaData("MRAID", "bd3270b74b334489a10c4b4aef064d1c")]
		[ConfigValueMetaData("Playhaven", "695210a31cff48f897587010292df522")]
		[ConfigValueMetaData("Chartboost", "1f83fc2154084b65b65855425b13a84b")]
		public string PhoneInterstitialAd;
		
		[ConfigValueMetaData("Default", "")]
		[ConfigValueMetaData("Admob", "63aa1559fc4247e18bb8c5405155d43d")]
		[ConfigValueMetaData("Millenial", "b6df72265a674834a270cb5ff6cbde73")]
		[ConfigValueMetaData("HTML", "7ad3ac0865d24a61967da232410b87be")]
		[ConfigValueMetaData("MRAID", "e2d95d8c2d714d26976260578ec2361f")]
		[ConfigValueMetaData("Playhaven", "9d90ee86a529447c9cd30163a16bf13d")]
		[ConfigValueMetaData("Chartboost", "33de4f5f2ae44bb8bd892bbaac7d288c")]
		public string TabletInterstitialAd;
	}
}
