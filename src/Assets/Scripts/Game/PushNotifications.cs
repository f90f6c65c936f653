/*
 * Tracks planned times for two reminders, one 30 days out about buying the Yeti content and one 3
 * days out about redeeming tickets, stored in PlayerPrefs as "month/day/year/hour/minute" strings
 * through SerializedDate. SetupNotifications rebuilds the in-memory dictionary: for each key it
 * reads the stored string, falling back to a date computed from now, then writes both back and
 * saves. The reset methods overwrite the stored strings first and then call SetupNotifications,
 * which picks up the new values. The date getters read the dictionary, so SetupNotifications must
 * run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PushNotifications : Singleton<PushNotifications>
{
    /// <summary>
    /// These strings are both the PlayerPrefs keys and the dictionary keys.
    /// </summary>
    public static string YetiNotificationKey = "DaysSinceYetiNotification";
    public static string LookedAtTicketNotificationKey = "DaysSinceLastTicketNotification";

    /// <summary>
    /// Null until SetupNotifications runs; until then the getters and SaveNotifications throw
    /// NullReferenceException.
    /// </summary>
    private Dictionary<string, SerializedDate> plannedNotificationTime;

    private DateTime LastYetiPurchaseNotification = new DateTime();
    private DateTime LastTimeLookedAtTicketScreen = new DateTime();

    public void SetupNotificationsOld()
    {
    }

    /// <summary>
    /// Multiplies by 86400 and rounds up, e.g. 1.5 days gives 129600 and 0.00001 days (0.864 s)
    /// gives 1.
    /// </summary>
    public float GetSecondsFromDays(float totalDays)
    {
        int secondsInDay = 86400;
        float totalSeconds = totalDays * secondsInDay;
        return (float)Math.Ceiling(totalSeconds);
    }

    public string GetYetiNotificationPlannedDate()
    {
        // Once the achievement is unlocked this returns fixed text instead of a date, without
        // reading the dictionary.
        if (Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.PurchasedWinterDLC))
        {
            return "NEVER EVER";
        }

        return plannedNotificationTime[YetiNotificationKey].Serialize();
    }

    public string GetUseTicketsNotificationPlannedDate()
    {
        return plannedNotificationTime[LookedAtTicketNotificationKey].Serialize();
    }

    public string GetComeBackNotificationPlannedDate()
    {
        // Computed from the current time on each call in the culture's default DateTime format,
        // not the slash format used for the stored dates.
        return DateTime.Now.AddDays(3).ToString();
    }

    public void Start()
    {
    }

    public void SetupNotifications()
    {
        plannedNotificationTime = new Dictionary<string, SerializedDate>();

        // Days until purchasing yeti
        DateTime notifyTime = DateTime.Now.AddDays(30);
        SerializedDate serializedDate = new SerializedDate();
        serializedDate.Setup(notifyTime.Month, notifyTime.Day, notifyTime.Year, notifyTime.Hour, notifyTime.Minute);

        string serializedString = serializedDate.Serialize();
        // The date computed above is only the fallback; a value already stored wins, so the
        // planned date stays fixed across launches until a reset method rewrites it.
        string pref = PlayerPrefs.GetString(YetiNotificationKey, serializedString);
        // Deserialize overwrites every date field; a stored string with fewer than five slash
        // parts or a non-numeric part makes it throw.
        serializedDate.Deserialize(pref);
        SetupNotification(YetiNotificationKey, serializedDate, "Purchase Yeti River Run and get cool new gear!", "Purchase Yeti River Run and get cool new gear!");
        int secondsUntilNotification = GetSecondsUntilTime(serializedDate);

        // Days since last time used tickets
        DateTime notifyTimeTickets = DateTime.Now.AddDays(3);
        SerializedDate serializedDateTickets = new SerializedDate();
        serializedDateTickets.Setup(notifyTimeTickets.Month, notifyTimeTickets.Day, notifyTimeTickets.Year, notifyTimeTickets.Hour, notifyTimeTickets.Minute);

        string serializedStringTickets = serializedDateTickets.Serialize();
        string prefTickets = PlayerPrefs.GetString(LookedAtTicketNotificationKey, serializedStringTickets);
        serializedDateTickets.Deserialize(prefTickets);
        SetupNotification(LookedAtTicketNotificationKey, serializedDateTickets, "Don’t forget to redeem your tickets and get cool stuff at Fun Zone Arcade on your next visit!", "Don’t forget to redeem your tickets and get cool stuff at Fun Zone Arcade on your next visit!");
        int secondsUntilNotificationTickets = GetSecondsUntilTime(serializedDateTickets);

        // Writing back stores the fallback on the first run, so later launches read the same
        // planned dates.
        PlayerPrefs.SetString(YetiNotificationKey, serializedDate.Serialize());
        PlayerPrefs.SetString(LookedAtTicketNotificationKey, serializedDateTickets.Serialize());
        PlayerPrefs.Save();
    }

    public void ResetNotifications()
    {
        DateTime futureDate = DateTime.Now.AddDays(30);
        SerializedDate serializedDate = new SerializedDate();
        // Two minutes are added to the minute field itself, on top of the 30-day offset.
        serializedDate.Setup(futureDate.Month, futureDate.Day, futureDate.Year, futureDate.Hour, futureDate.Minute + 2);

        string serializedString = serializedDate.Serialize();
        PlayerPrefs.SetString(YetiNotificationKey, serializedString);

        DateTime futureDateTicket = DateTime.Now.AddDays(3);
        SerializedDate serializedDateTicket = new SerializedDate();
        serializedDateTicket.Setup(futureDateTicket.Month, futureDateTicket.Day, futureDateTicket.Year, futureDateTicket.Hour, futureDateTicket.Minute + 2);

        string serializedStringTicket = serializedDateTicket.Serialize();
        PlayerPrefs.SetString(LookedAtTicketNotificationKey, serializedStringTicket);
        PlayerPrefs.Save();
        // The strings just written now exist in PlayerPrefs, so SetupNotifications reads them
        // instead of computing fallbacks.
        SetupNotifications();
    }

    public void ResetTicketNotification()
    {
        Debug.Log("ResetTicketNotification!");

        // Only the ticket date is rewritten; the stored Yeti date is kept and reloaded by
        // SetupNotifications.
        DateTime futureDate = DateTime.Now.AddDays(3);
        SerializedDate serializedDate = new SerializedDate();
        serializedDate.Setup(futureDate.Month, futureDate.Day, futureDate.Year, futureDate.Hour, futureDate.Minute);

        string serializedString = serializedDate.Serialize();
        PlayerPrefs.SetString(LookedAtTicketNotificationKey, serializedString);
        PlayerPrefs.Save();

        SetupNotifications();
    }

    public void SetupNotification(string key, SerializedDate time, string title, string body)
    {
        // Indexer assignment, so a repeated key replaces the earlier date rather than throwing.
        plannedNotificationTime[key] = time;
    }

    /// <summary>
    /// Writes each planned date but does not call PlayerPrefs.Save, so persistence to disk is left
    /// to a later save.
    /// </summary>
    public void SaveNotifications()
    {
        foreach (KeyValuePair<string, SerializedDate> kvp in plannedNotificationTime)
        {
            string value = kvp.Value.Serialize();
            PlayerPrefs.SetString(kvp.Key, value);
        }
    }

    public int GetSecondsUntilTime(DateTime time)
    {
        int daySeconds = 86400;
        int hourSeconds = 3600;
        // The result is built from the Days, Hours and Minutes components and seconds are dropped,
        // e.g. 2 days 3 h 15 min 40 s gives 172800 + 10800 + 900 = 184500. A time in the past
        // gives a negative total.
        TimeSpan difference = time - DateTime.Now;
        int hoursToSeconds = difference.Hours * hourSeconds;
        int minutesToSeconds = difference.Minutes * 60;
        int daysToSeconds = difference.Days * daySeconds;
        int total = hoursToSeconds + minutesToSeconds + daysToSeconds;

        Debug.Log("Days until notification :" + difference.Days);

        return total;
    }

    public int GetSecondsUntilTime(SerializedDate serializedDate)
    {
        Debug.Log("GetSecondsUntilTime : " + serializedDate.Serialize());
        int daySeconds = 86400;
        int hourSeconds = 3600;

        // A default DateTime is year 1, January 1, midnight, so one is taken off year, month and
        // day before adding them, while hour and minute are added as they are. Math.Max turns zero
        // or negative fields into no offset.
        DateTime time = new DateTime();

        time = time.AddYears(Math.Max(0, serializedDate.Year - 1));
        time = time.AddMonths(Math.Max(0, serializedDate.Month - 1));
        time = time.AddDays(Math.Max(0, serializedDate.Day - 1));
        time = time.AddHours(Math.Max(0, serializedDate.Hour));
        time = time.AddMinutes(Math.Max(0, serializedDate.Minute));

        TimeSpan difference = time - DateTime.Now;

        Debug.Log("Time? : " + time.ToLongDateString() + " : " + time.ToLongTimeString());

        int hoursToSeconds = difference.Hours * hourSeconds;
        int minutesToSeconds = difference.Minutes * 60;
        int daysToSeconds = difference.Days * daySeconds;
        int total = hoursToSeconds + minutesToSeconds + daysToSeconds;

        Debug.Log("secondsUntilNotification" + total);

        return total;
    }
}

/// <summary>
/// Holds a date as five plain integers that round-trip through a slash-separated string; Title and
/// Description are not part of that string.
/// </summary>
public class SerializedDate
{
    public int Month;
    public int Day;
    public int Year;
    public int Hour;
    public int Minute;

    public string Title;
    public string Description;

    public SerializedDate()
    {
    }

    public void Setup(int month, int day, int year, int hours, int minutes)
    {
        Month = month;
        Day = day;
        Year = year;
        Hour = hours;
        Minute = minutes;
    }

    /// <summary>
    /// Expects the field order written by Serialize: month, day, year, hour, minute.
    /// </summary>
    public void Deserialize(string serializedString)
    {
        char[] splitChar = { '/' };
        string[] brokenString = serializedString.Split(splitChar);
        Month = int.Parse(brokenString[0]);
        Day = int.Parse(brokenString[1]);
        Year = int.Parse(brokenString[2]);
        Hour = int.Parse(brokenString[3]);
        Minute = int.Parse(brokenString[4]);
    }

    public string Serialize()
    {
        // Numbers are written without zero padding, and Deserialize reads them back in the same
        // order.
        return Month + "/" + Day + "/" + Year + "/" + Hour + "/" + Minute;
    }
}
