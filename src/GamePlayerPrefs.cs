using UnityEngine;

/// <summary>
/// The game's saved settings, kept in PlayerPrefs.
/// </summary>
public static class GamePlayerPrefs
{
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
}
