// Stand-in for the PlayerPrefsX community script: bools and bool arrays kept in the engine stand-in's PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1;
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    /// <summary>A missing key gives an empty array.</summary>
    public static bool[] GetBoolArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        var values = new bool[stored == null ? 0 : stored.Length];
        for (int i = 0; i < values.Length; i++) values[i] = stored[i] == '1';
        return values;
    }

    /// <summary>Stored as a string of '0' and '1', one character a value.</summary>
    public static void SetBoolArray(string key, bool[] boolArray)
    {
        var chars = new char[boolArray.Length];
        for (int i = 0; i < chars.Length; i++) chars[i] = boolArray[i] ? '1' : '0';
        PlayerPrefs.SetString(key, new string(chars));
    }
}
