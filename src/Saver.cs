/*
 * Persists player progress between sessions. Level, coins, the owned item dictionary, the sound
 * state and a first-launch marker are stored under ES3 keys, and a last-update time string is
 * stored in PlayerPrefs. Each getter returns a default when its key has never been saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Lưu dữ liệu dạng file
public static class Saver
{
    public static int GetLevel()
    {
        if (!ES3.KeyExists("Level"))
        {
            return 1;
        }

        return ES3.Load<int>("Level");
    }

    public static void SaveLevel(int level)
    {
        ES3.Save<int>("Level", level);
    }

    public static void SaveCoin(int coin)
    {
        ES3.Save<int>("Coin", coin);
    }

    public static int GetCoin()
    {
        if (!ES3.KeyExists("Coin"))
        {
            return 0;
        }

        return ES3.Load<int>("Coin");
    }

    /// <summary>
    /// Changes only the in-memory DataManager.Coin; nothing is written until SaveCoin is called.
    /// </summary>
    public static void UpdateCoin(int amount)
    {
        DataManager.Coin += amount;
    }

    public static void SaveItem(Dictionary<int, string> dic)
    {
        ES3.Save("ItemList", dic);
    }

    public static Dictionary<int, string> GetItem()
    {
        // Without a saved list, a new empty dictionary is returned, so its Count is 0.
        Dictionary<int, string> tmp = new Dictionary<int, string>();
        if (!ES3.KeyExists("ItemList"))
        {
            return tmp;
        }

        tmp = ES3.Load<Dictionary<int, string>>("ItemList");

        return tmp;
    }

    public static bool GetSoundState()
    {
        if (!ES3.KeyExists("SoundState"))
        {
            return true;
        }

        return ES3.Load<bool>("SoundState");
    }

    public static void SaveSoundState(bool on)
    {
        ES3.Save<bool>("SoundState", on);
    }

    /// <summary>
    /// Only whether the key exists matters: the first call writes it and returns true, and every
    /// later call returns false.
    /// </summary>
    public static bool IsFirstTimeLogin()
    {
        bool result = false;
        if (!ES3.KeyExists("FirstTime"))
        {
            ES3.Save("FirstTime", false);
            result = true;
        }

        return result;
    }

    //////////////  TIME ///////////////////
    
    public static int GetNowTime()
    {
        // Giây hiện tại
        return Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    // Lần cuối cung update
    public static string GetUpdateTime()
    {
        // Shares its key with SetUpdateTime and returns a fixed default string when the key was
        // never set.
        return PlayerPrefs.GetString("FixedUndateTime", "1514736000");
    }

    public static void SetUpdateTime(string time)
    {
        PlayerPrefs.SetString("FixedUndateTime", time);
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds and pads each to two digits; 3725 gives 1, 2
    /// and 5, printed as 01:02:05. Only one- or two-digit parts are handled, so time should stay
    /// below 360000.
    /// </summary>
    public static string TimeCycle(long time)
    {
        string hour = (time / 3600).ToString();
        string minute = ((time % 3600) / 60).ToString();
        string second = (time % 60).ToString();
        return string.Format("{0}{1}:{2}{3}:{4}{5}"
                             , hour.Length == 2 ? int.Parse(hour.Substring(0, 1)) : 0
                             , hour.Length == 2 ? int.Parse(hour.Substring(1, 1)) : int.Parse(hour.Substring(0, 1))
                             , minute.Length == 2 ? int.Parse(minute.Substring(0, 1)) : 0
                             , minute.Length == 2 ? int.Parse(minute.Substring(1, 1)) : int.Parse(minute.Substring(0, 1))
                             , second.Length == 2 ? int.Parse(second.Substring(0, 1)) : 0
                             , second.Length == 2 ? int.Parse(second.Substring(1, 1)) : int.Parse(second.Substring(0, 1)));
    }

    /// <summary>
    /// On Android, calls the Java method functionName with data on the current UnityPlayer
    /// activity; on any other platform it does nothing.
    /// </summary>
    public static void CallJavaScripts(string functionName, string data ="")
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call(functionName, data);
        }
    }
}
