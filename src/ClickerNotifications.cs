/*
 * Wraps Android local notifications for the game. Scheduling builds a notification configuration
 * from a title, a message, a JSON-serialized payload and a delay in seconds. Cancelling clears
 * either all notifications or the one with a given requestCode, and push registration goes to the
 * TIRPCubedManager singleton.
 */
using UnityEngine;
using Prime31;
using MelriLor.Core;
using MelriLor.Analytics.Events;

using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class ClickerNotifications : MonoBehaviour {
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    // Register for push notifications
    public static void RegisterNotification() 
    {
        MelriLor.Core.Singleton<TIRPCubedManager>.Instance.RegisterForPushNotifications();
    }
    
    // Schedule a notification to fire.  
    public static void ScheduleNotification(string title, string message, Dictionary<string, string> payload, DateTime fireTimestamp, int requestCode, bool repeatDaily = false) 
    {
        string extraDataJson = MiniJsonEL.Json.Serialize(payload);
        
        long timePeriodSeconds;
        // The delay runs from local now to fireTimestamp and is rounded to whole seconds, so a
        // timestamp in the past gives zero or a negative count.
        TimeSpan timeUntilFire = fireTimestamp.Subtract(DateTime.Now);
        timePeriodSeconds = Convert.ToInt64(timeUntilFire.TotalSeconds);
                
        var notificationConfiguration = new AndroidNotificationConfiguration(timePeriodSeconds, title, message, message);
        notificationConfiguration.extraData = extraDataJson;
        notificationConfiguration.smallIcon = "tibf_notification_icon";
        // requestCode identifies this notification, so CancelNotification can later remove it
        // using the same value.
        notificationConfiguration.requestCode = requestCode;
        notificationConfiguration.groupKey = "tibf_notifications";
        notificationConfiguration.isGroupSummary = !repeatDaily;
        
        EtceteraAndroid.scheduleNotification(notificationConfiguration);
    }

    // Cancel all notifications
    public static void CancelAllNotifications() 
    {
        EtceteraAndroid.cancelAllNotifications();
    }
    
    // Cancel a single notification
    public static void CancelNotification(int requestCode) 
    {
        EtceteraAndroid.cancelNotification(requestCode);
    }
}
