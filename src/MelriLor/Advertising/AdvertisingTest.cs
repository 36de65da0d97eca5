/*
 * An on-screen test panel for the Advertising API, drawn with Unity's immediate-mode GUI as one
 * column of buttons. On each OnGUI pass every button is enabled or greyed out according to the
 * current ad state. The banner is kept in a field between passes, while the interstitial and video
 * are fetched again from Advertising on each pass. The finish handlers unsubscribe and destroy
 * their ad, and a rewarded video adds RewardValue to a currency total shown under the buttons.
 */
using UnityEngine;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	public class AdvertisingTest : MonoBehaviour
	{
		/// <summary>
		/// Null means no banner is held, which is the only time Get Banner is enabled; Destroy
		/// Banner sets it back to null.
		/// </summary>
		public Banner bannerAd = null;
		public int RewardValue;

		/// <summary>
		/// Running currency total, held only in this component and raised only by OnVideoFinished.
		/// </summary>
		int m_currency = 0;

		void OnGUI()
		{
			// Row index for the layout: a row's top is buttonHeight*n + buttonSpacing*n, which is
			// 120*n here, so the fourth button (n = 3) sits at y 360 and the currency label (n =
			// 8) at y 960.
			int buttonNumber = 0;
			int buttonSpacing = 20;
			int buttonHeight = 100;
			int buttonWidth = 400;

			// Setting GUI.enabled before each button decides whether that button can be clicked in
			// this pass.
			GUI.enabled = bannerAd == null ? true : false;
			// Button to get the banner ad from the Advertising Manager
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Get Banner" ) )
			{
				// GetBanner can return null, so the height handler is attached only when a banner
				// came back.
				bannerAd = Advertising.GetBanner( Banner.AdPosition.BottomCenter );
				if ( bannerAd != null )
				{
					bannerAd.HeightChanged += OnBannerHeightChanged;
				}
			}
			buttonNumber++;

			// Show is allowed from Ready, and also from Hidden, so a hidden banner can be shown
			// again.
			GUI.enabled = bannerAd != null && ( bannerAd.State == Banner.AdState.Ready || bannerAd.State == Banner.AdState.Hidden ) ? true : false;
			// Button to show the banner ad
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Show Banner" ) )
			{
				Core.Log.Debug( "MoPubTest: Showing Ad...\n" + bannerAd.ToString() + "\n" );

				bannerAd.Show();
			}
			buttonNumber++;

			GUI.enabled = bannerAd != null && bannerAd.State == Banner.AdState.Showing ? true : false;
			// Button to hide the banner ad that's currently showing
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Hide Banner" ) )
			{
				Core.Log.Debug( "MoPubTest: Hiding Ad...\n" + bannerAd.ToString() + "\n" );

				bannerAd.Hide();
			}
			buttonNumber++;

			// Destroy is offered once the banner has left Invalid and Loading.
			GUI.enabled = bannerAd != null && ( bannerAd.State != Banner.AdState.Invalid && bannerAd.State != Banner.AdState.Loading ) ? true : false;
			// Button to destroy the banner ad. Necessary before we can get another.
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Destroy Banner" ) )
			{
				Core.Log.Debug( "MoPubTest: Destroying Banner Ad...\n" + bannerAd.ToString() + "\n" );

				// The handler is removed before Destroy so the destroyed banner keeps no reference
				// to this component, and clearing the field enables Get Banner again.
				bannerAd.HeightChanged -= OnBannerHeightChanged;
				bannerAd.Destroy();
				bannerAd = null;
			}
			buttonNumber++;

			GUI.enabled = true;
			// Button to cache the interstitial ad
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Cache Interstitial" ) )
			{
				Advertising.CacheInterstitial();

				// After caching is requested, each provider's state is written to the log.
				foreach ( AdvertisingProvider item in Singleton<Advertising>.Instance.Providers )
				{
					Core.Log.Debug( item.ToString() + "\n" );
				}
			}
			buttonNumber++;

			// Queried on every pass, so the Show button follows the interstitial's current state
			// without storing it.
			Interstitial interstitial = Advertising.GetInterstitial();
			GUI.enabled = interstitial != null && interstitial.State == Interstitial.AdState.Ready ? true : false;
			// Button to show the interstitial ad
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Show Interstitial" ) )
			{
				Core.Log.Debug( "MoPubTest: Showing Ad :\n" + interstitial.ToString() + "\n" );

				// The handler removes itself in OnInterstitialFinished, so each subscription lasts
				// for a single showing.
				interstitial.Finished += OnInterstitialFinished;
				interstitial.Show();
			}
			buttonNumber++;

			GUI.enabled = true;
			// Button to cache the video ad
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Cache Video" ) )
			{
				Advertising.CacheVideo( "test" );
			}
			buttonNumber++;

			Video video = Advertising.GetVideo();
			GUI.enabled = video != null && video.State == Video.AdState.Ready ? true : false;
			// Button to show the video ad
			if ( GUI.Button( new Rect( 10, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), buttonWidth, buttonHeight ), "Show Video" ) )
			{
				Core.Log.Debug( "MoPubTest: Showing Ad :\n" + video.ToString() + "\n" );

				video.Finished += OnVideoFinished;
				video.Show();
			}
			buttonNumber++;

			GUI.enabled = true;
			// A new style is built on every pass; the label is twice the button width to fit the
			// larger font.
			GUIStyle guiStyle = new GUIStyle();
			guiStyle.fontSize = 48;

			GUI.Label( new Rect( 10f, ( buttonHeight * buttonNumber ) + ( buttonSpacing * buttonNumber ), ( buttonWidth * 2 ), buttonHeight ), "Player Currency: " + m_currency.ToString(), guiStyle );
		}

		public void OnBannerHeightChanged( Banner ad )
		{
			MelriLor.Core.Log.Debug( "Advertising Test: Banner Height Changed: " + ad.Height.ToString() + "\n" );
		}

		public void OnInterstitialFinished( Interstitial ad )
		{
			Core.Log.Debug( "Advertising Test: Interstitial Finished...\n" + ad.ToString() + "\n" );
			// Unsubscribe first, then destroy, so a finished interstitial is torn down once and no
			// longer calls back.
			ad.Finished -= OnInterstitialFinished;
			ad.Destroy();
		}

		public void OnVideoFinished( Video ad )
		{
			Core.Log.Debug( "FyberTest: Video Finished...\n" + ad.ToString() + "\n" );
			// Only an awarded view pays out: with RewardValue 10, two awarded videos bring the
			// total to 20, and a failed one logs ad.Error and adds nothing.
			if ( ad.AwardUser )
			{
				Core.Log.Debug( "FyberTest: awarding user...\n" );
				m_currency += RewardValue;
			}
			else
				Core.Log.Debug( "FyberTest: Video error" + ad.Error + "\n" );

			ad.Finished -= OnVideoFinished;
			ad.Destroy();
		}
	}
}
