// Stand-in for the PlayerPrefsX helper script: longs kept in PlayerPrefs.
public static class PlayerPrefsX
{
    public static long GetLong(string key) => long.TryParse(UnityEngine.PlayerPrefs.GetString(key), out long v) ? v : 0;
    public static void SetLong(string key, long value) => UnityEngine.PlayerPrefs.SetString(key, value.ToString());
}
