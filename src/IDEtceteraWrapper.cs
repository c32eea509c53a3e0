/// <summary>
/// Static facade for local notifications; every call is handed to EtceteraAndroid.
/// </summary>
public class IDEtceteraWrapper
{
    public static void ScheduleNotification(int secondsFromNow, string title, string message, string action)
    {
        EtceteraAndroid.scheduleNotification(secondsFromNow, title, message, action);
    }

    public static void CancelAllNotifications()
    {
        EtceteraAndroid.cancelAllNotifications();
    }
}
