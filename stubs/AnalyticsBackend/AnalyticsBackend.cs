// Stands in for the analytics service that MelriLor.Analytics events are sent to: keeps each event and logs
// its name and attributes.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelriLor.Analytics;
using UnityEngine;

namespace Stubs
{
	public static class AnalyticsBackend
	{
		public static readonly List<AnalyticEvent> Received = new List<AnalyticEvent>();

		public static void Receive(AnalyticEvent ae)
		{
			Received.Add(ae);
			Debug.Log("Analytics: " + ae.Name + " {" + string.Join(", ", ae.Attributes.Select(a => a.Key + "=" + Convert(a.Value))) + "}");
		}

		private static string Convert(object value)
		{
			return System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
