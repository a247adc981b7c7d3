// Stand-in for the Umeng analytics SDK, a service that is not rebuilt: each call logs one line.
using UnityEngine;

namespace Umeng;

public class Analytics
{
    public static string AppKey { get; private set; }
    public static string ChannelId { get; private set; }
    protected static void Report(string line) => Debug.Log("Umeng: " + line);
    public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Report("start " + (AppKey = appKey) + " " + (ChannelId = channelId));
    public static void Event(string eventId) => Report("event " + eventId);
    public static void onResume(string appKey, string channelId) => Report("resume");
    public static void onPause() => Report("pause");
    public static void onKillProcess() => Report("kill process");
}

public class GA : Analytics
{
    public enum PaySource { 移动 = 1 }
    public static void Pay(double cash, PaySource source, double coin) => Report("pay " + cash + " " + source + " " + coin);
    public static void Buy(string item, int amount, double price) => Report("buy " + item + " x" + amount + " " + price);
    public static void StartLevel(string level) => Report("start level " + level);
    public static void FinishLevel(string level) => Report("finish level " + level);
    public static void FailLevel(string level) => Report("fail level " + level);
}
