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

    }

    public static void ScheduleChristmasNotif()
    {
        
    }

    public static void CancelChristmasNotif()
    {
        
    }
}
