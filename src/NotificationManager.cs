using UnityEngine;
#if UNITY_ANDROID
using UnityEngine.Android;
#endif
public class NotificationManager
{
    private const string ChristmasNotificationHeader = "Icy Ropes Christmas!";
    private const string ChristmasNotificationBody = "A new Christmas Level Is Ready To Play!";
    
    private bool tokenRecieved;

    public static void Init()
    {
        NotificationService.RegisterChannel("default", "Game Notifications");
    }

    public static void ScheduleChristmasNotif()
    {
        // ChristmasUnlock holds a DateTime.ToBinary value as a string. The id is saved so a later
        // session can still cancel the notification.
        System.DateTime fireTime = System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ChristmasUnlock")));
        PlayerPrefs.SetInt("ChristmasNotifID", NotificationService.Schedule(ChristmasNotificationHeader, ChristmasNotificationBody, fireTime));
        PlayerPrefs.Save();
    }

    public static void CancelChristmasNotif()
    {
        NotificationService.Cancel(PlayerPrefs.GetInt("ChristmasNotifID"));
        PlayerPrefs.DeleteKey("ChristmasNotifID");
    }
}
