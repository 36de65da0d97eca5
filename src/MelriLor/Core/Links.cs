/*
 * Builds the outbound URLs for more games, rating and customer support, each keyed by the app
 * short name; the support URL also carries device, OS, locale, version and local time.
 */
using UnityEngine;
using System;
using MelriLor.Core;

namespace MelriLor.Core
{
	public class Links
	{
		public static string MoreGames()
		{
			// The platform segment is fixed, so every call returns the same path.
			string platform = "play";
			return(string.Format("http://mg.games.example/moregames/{0}?games={1}", platform, ProjectConfig.Instance.AppShortName));
		}
		public static string RateGame()
		{
			return(string.Format("http://l.games.example/play/{0}", ProjectConfig.Instance.AppShortName));
		}

		public static string CustomerSupport()
		{
			// Each value is URL-escaped so that spaces and colons, as in the day-first local
			// timestamp, stay inside their query parameter.
			return(string.Format("http://support.games.example?os={0}&osversion={1}&device={2}&locale={3}&appname={4}&bundleversion={5}&datetime={6}", 
				WWW.EscapeURL(Parameters.OS), 
				WWW.EscapeURL(Parameters.OsVersion), 
				WWW.EscapeURL(Parameters.DeviceName), 
				WWW.EscapeURL(Parameters.Locale), 
				WWW.EscapeURL(Parameters.AppShortName), 
				WWW.EscapeURL(Parameters.AppVersion),
				WWW.EscapeURL(DateTime.Now.ToString("dd-MM-yyyy HH:mm"))));
		}

	}

}
