/*
 * Formats a count of seconds as hour, minute and second parts joined by colons, leaving out any
 * part that is zero.
 */
using System;
using UnityEngine;

public class TimeString
{
    // Takes Time seconds and turns it into a string
    public static string GetFormattedString(int _seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(_seconds);
        // Set once a part has been written, so every later part gets a leading colon.
        bool padColon = false;
        string timeString = string.Empty;

        // Values above 9 use two digits and others use one. For example, 3725 seconds gives
        // 1h:2m:5s, and 600 gives 10m.
        if (time.Hours > 9)
        {
            timeString += "{0:D2}h";
            padColon = true;
        }
        else if (time.Hours > 0)
        {
            timeString += "{0:D1}h";
            padColon = true;
        }

        if (time.Minutes > 9)
        {
            timeString += (padColon ? ":" : string.Empty) + "{1:D2}m";
            padColon = true;
        }
        else if (time.Minutes > 0)
        {
            timeString += (padColon ? ":" : string.Empty) + "{1:D1}m";
            padColon = true;
        }

        if (time.Seconds > 9)
        {
            timeString += (padColon ? ":" : string.Empty) + "{2:D2}s";
        }
        else if (time.Seconds > 0)
        {
            timeString += (padColon ? ":" : string.Empty) + "{2:D1}s";
        }

        // Zero seconds gives an empty string. TimeSpan.Hours excludes whole days, so a count past
        // 24 hours loses them.
        return string.Format(timeString, time.Hours, time.Minutes, time.Seconds);
    }
}
