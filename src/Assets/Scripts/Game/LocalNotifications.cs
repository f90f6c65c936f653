using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotifications
{
    public const string NotScheduled = "Not scheduled";

    private class ScheduledNotification
    {
        public int Days;
        public SerializedDate Date;
    }

    private static Dictionary<string, ScheduledNotification> schedule = new Dictionary<string, ScheduledNotification>();

    public static void ClearNotifications()
    {
        schedule.Clear();
    }

    public static void SetupNotification(string key, int days, string title, string body)
    {
        SerializedDate date = DateFromNow(days);
        string saved = PlayerPrefs.GetString(key, string.Empty);
        if (saved != string.Empty)
        {
            date.Deserialize(saved);
        }
        date.Title = title;
        date.Description = body;

        ScheduledNotification notification = new ScheduledNotification();
        notification.Days = days;
        notification.Date = date;
        schedule[key] = notification;
    }

    public static void ResetNotification(string key)
    {
        ScheduledNotification notification;
        if (!schedule.TryGetValue(key, out notification))
        {
            return;
        }

        SerializedDate date = DateFromNow(notification.Days);
        date.Title = notification.Date.Title;
        date.Description = notification.Date.Description;
        notification.Date = date;
        PlayerPrefs.SetString(key, date.Serialize());
    }

    public static void ResetAllNotifications()
    {
        foreach (string key in new List<string>(schedule.Keys))
        {
            ResetNotification(key);
        }
    }

    public static void UpdateNotifications()
    {
        foreach (KeyValuePair<string, ScheduledNotification> kvp in schedule)
        {
            PlayerPrefs.SetString(kvp.Key, kvp.Value.Date.Serialize());
        }
        PlayerPrefs.Save();
    }

    public static string GetScheduledNotificationTime(string key)
    {
        ScheduledNotification notification;
        if (!schedule.TryGetValue(key, out notification))
        {
            return NotScheduled;
        }
        return notification.Date.Serialize();
    }

    private static SerializedDate DateFromNow(int days)
    {
        DateTime due = DateTime.Now.AddDays(days);
        SerializedDate date = new SerializedDate();
        date.Setup(due.Month, due.Day, due.Year, due.Hour, due.Minute);
        return date;
    }
}
