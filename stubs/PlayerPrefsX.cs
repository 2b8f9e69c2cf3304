// Stand-in for the PlayerPrefsX script: keeps a string array in PlayerPrefs as JSON.
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetStringArray(string key, string[] stringArray)
    {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray));
        return true;
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key)) : Enumerable.Repeat(defaultValue, defaultSize).ToArray();
    }
}
