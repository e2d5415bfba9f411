/*
 * Registers an Android notification channel once, recording that through scr_Perm, and on each
 * pause swaps any scheduled notifications for one reminder due a day later.
 */
using UnityEngine;
using Unity.Notifications.Android;

public class scr_Notification : MonoBehaviour
{
    private string title = "Clean the Beach!", content = "Clean the Beach and get rewarded!";
    
    void Start()
    {
        if (!scr_Perm.pushnotstart)
        {
            AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel("channel_id", "Clean the Beach", "Reminder", Importance.Default));
            scr_Perm.pushnotstart = true;
            scr_Perm.Save();
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // Cancelling first means repeated pauses move the single reminder later.
            AndroidNotificationCenter.CancelAllNotifications();
            AndroidNotificationCenter.SendNotification(new AndroidNotification(title, content, System.DateTime.Now.AddDays(1)), "channel_id");
        }
    }
}
