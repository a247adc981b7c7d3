// Stand-in for the PlayerPrefsX helper script: longs kept in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static long GetLong(string key) { return long.TryParse(PlayerPrefs.GetString(key), out long v) ? v : 0; }
    public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); }
}
