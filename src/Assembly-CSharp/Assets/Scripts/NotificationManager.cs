using System;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    public static NotificationManager _instance;
    const int DAILY_BONUS_ID = 1;//Id of the daily bonus reminder.

    void Awake()
    {
        if (_instance == null)
            _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    //Schedules, when notifications are on, the daily bonus reminder for the next midnight IST.
    public void SetNextLocalNotification()
    {
        LocalNotification.CancelNotification(DAILY_BONUS_ID);
        if (PlayerPrefsManager.GetNotificationStatus())
        {
            TimeSpan delay = ISTDateTime.Tomorrow12AM - ISTDateTime.Now;
            LocalNotification.SendNotification(DAILY_BONUS_ID, delay, "Teenpatti Platinum", "Your daily bonus is ready. Come and collect it!");
        }
    }
}
