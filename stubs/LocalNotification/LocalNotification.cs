// Stand-in for the device's local notification plugin (LocalNotification): prints what is scheduled and when.
using System;

public class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Console.WriteLine("notification " + id + " at " + DateTime.UtcNow.Add(delay).ToString("yyyy-MM-dd HH:mm") + " UTC (in " + delay.ToString(@"d\.hh\:mm\:ss") + "): " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        Console.WriteLine("notification " + id + " cancelled");
    }
}
