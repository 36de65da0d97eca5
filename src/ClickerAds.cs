/*
 * Wraps the advertising library's video ad. HasAdsAvailable reports whether it is ready, and
 * ShowAd plays it and reports back through a stored callback. The callback gets false at once when
 * no video is ready or Show fails. Otherwise OnVideoFinished passes it the ad's AwardUser value,
 * unsubscribes, and destroys the video.
 */
using UnityEngine;
using MelriLor.Advertising;
using System;

public class ClickerAds
{
	/// <summary>
	/// Holds only the latest caller, so a second ShowAd call replaces it.
	/// </summary>
	private static System.Action<bool> postAdCallback;
	
	public static void Init()
	{
	}
	
	public static void CacheAds()
	{
		Advertising.CacheVideo(string.Empty);
	}

	public static bool HasAdsAvailable()
	{
		Video video = Advertising.GetVideo();
        return video != null && (video.State == Video.AdState.Ready);
    }

    public static void ShowAd( System.Action<bool> callback )
    {
        postAdCallback = callback;

        Video video = Advertising.GetVideo();
        if ( video != null && ( video.State == Video.AdState.Ready ) )
        {
            // The handler is removed in OnVideoFinished, or at once when Show fails, so each shown
            // video fires it only once.
            video.Finished += OnVideoFinished;

            if ( !video.Show() )
            {
                video.Finished -= OnVideoFinished;
                callback( false );
            }
        }
        else
        {
            Debug.Log( "No Ads Available" );
            callback( false );
        }
    }

    public static void OnVideoFinished( Video ad )
    {
        postAdCallback( ad.AwardUser );

        ad.Finished -= OnVideoFinished;
        ad.Destroy();

        AdBoostManager.Instance.ShowedAd = false;
    }
}
