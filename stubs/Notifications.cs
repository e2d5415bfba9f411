// Stand-in for Unity's mobile notifications package (Unity.Notifications.Android), which is not served here:
// keeps and logs the channels registered and the notifications scheduled and cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance { None, Low, Default, High }

    public struct AndroidNotificationChannel
    {
        public string Id, Name, Description;
        public Importance Importance;

        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id; Name = name; Description = description; Importance = importance;
        }
    }

    public struct AndroidNotification
    {
        public string Title, Text;
        public DateTime FireTime;

        public AndroidNotification(string title, string text, DateTime fireTime) { Title = title; Text = text; FireTime = fireTime; }
    }

    public static class AndroidNotificationCenter
    {
        public static List<AndroidNotificationChannel> channels = new List<AndroidNotificationChannel>();
        public static List<AndroidNotification> scheduled = new List<AndroidNotification>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels.RemoveAll(c => c.Id == channel.Id);
            channels.Add(channel);
            Debug.Log("Notifications: channel " + channel.Id + " registered");
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            scheduled.Add(notification);
            Debug.Log("Notifications: \"" + notification.Title + "\" / \"" + notification.Text + "\" on " + channelId + " at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm"));
            return scheduled.Count;
        }

        public static void CancelAllNotifications()
        {
            Debug.Log("Notifications: " + scheduled.Count + " cancelled");
            scheduled.Clear();
        }
    }
}
