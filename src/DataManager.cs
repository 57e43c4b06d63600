/*
 * Static properties that read and write player progress and counters in PlayerPrefs, each under a
 * key equal to its own name. Getters return a fixed default when the key is absent, so callers can
 * read before anything is written. Most values are ints, while the date text, the millisecond
 * timestamp and the flag use string or int encodings.
 */
using UnityEngine;

public class DataManager
{
    public static string LastDailyPlayDate
    {
        get
        {
            // Returns the text "None" until a date has been stored, so callers can tell a first
            // play from a stored date.
            return PlayerPrefs.GetString("LastDailyPlayDate", "None");
        }
        set
        {
            PlayerPrefs.SetString("LastDailyPlayDate", value);
        }
    }

    public static int ConsecutiveDailyPlay
    {
        get
        {
            // The streak defaults to 1, not 0, so a player with no stored value counts as on their
            // first day.
            return PlayerPrefs.GetInt("ConsecutiveDailyPlay", 1);
        }
        set
        {
            PlayerPrefs.SetInt("ConsecutiveDailyPlay", value);
        }
    }

    public static int UnlockedSkinCount
    {
        get
        {
            return PlayerPrefs.GetInt("UnlockedSkinCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("UnlockedSkinCount", value);
        }
    }

    public static int InterstitialAdCount
    {
        get
        {
            return PlayerPrefs.GetInt("InterstitialAdCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("InterstitialAdCount", value);
        }
    }

    public static int RewardedAdCount
    {
        get
        {
            return PlayerPrefs.GetInt("RewardedAdCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("RewardedAdCount", value);
        }
    }

    public static int TotalPlayCount
    {
        get
        {
            return PlayerPrefs.GetInt("TotalPlayCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TotalPlayCount", value);
        }
    }

    public static int TotalCompletedCount
    {
        get
        {
            return PlayerPrefs.GetInt("TotalCompletedCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TotalCompletedCount", value);
        }
    }

    public static int TotalReviveCount
    {
        get
        {
            return PlayerPrefs.GetInt("TotalReviveCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TotalReviveCount", value);
        }
    }

    public static int TotalStartStrongerCount
    {
        get
        {
            return PlayerPrefs.GetInt("TotalStartStrongerCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TotalStartStrongerCount", value);
        }
    }

    public static long FirstOpenedDateAsMilliseconds
    {
        get
        {
            // Stored as text because PlayerPrefs ints are 32-bit and cannot hold a millisecond
            // count. The "0" default parses to 0, and stored text that is not a number makes
            // long.Parse throw.
            return long.Parse(PlayerPrefs.GetString("FirstOpenedDateAsMilliseconds", "0"));
        }
        set
        {
            PlayerPrefs.SetString("FirstOpenedDateAsMilliseconds", value.ToString());
        }
    }

    public static bool NotificationInitializedFirstTime
    {
        get
        {
            // Stored as 1 or 0. Any nonzero stored int reads back as true.
            return PlayerPrefs.GetInt("NotificationInitializedFirstTime", 0) == 0 ? false : true;
        }
        set
        {
            PlayerPrefs.SetInt("NotificationInitializedFirstTime", value ? 1 : 0);
        }
    }
}
