// Stand-in for the phone: its store, ad networks, game services, share sheet, store page and alert dialog.
// Each call prints one line of what the phone would show. Purchases are not paid unless a test says so.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Phone
{
    static readonly HashSet<string> sOwned = new HashSet<string>();
    static readonly Dictionary<string, int> sBest = new Dictionary<string, int>();
    static bool sPaying;

    public static bool BannerShown { get; private set; }
    public static bool RewardVideoReady { get; set; } = true;

    // Only a test's own call: the next purchases are paid.
    public static void SetPaying(bool paying) { sPaying = paying; }

    internal static void Reset()
    {
        sOwned.Clear();
        sBest.Clear();
        sPaying = false;
        BannerShown = false;
        RewardVideoReady = true;
    }

    static void Show(string what) { Console.WriteLine("phone: " + what); }

    public static bool Buy(string itemId)
    {
        Show("store: " + itemId + (sPaying ? " paid" : " not paid"));
        if (sPaying) sOwned.Add(itemId);
        return sPaying;
    }

    public static string[] Restore()
    {
        Show("store: restored " + (sOwned.Count == 0 ? "nothing" : string.Join(", ", sOwned)));
        return sOwned.ToArray();
    }

    public static void SetBanner(bool shown)
    {
        BannerShown = shown;
        Show(shown ? "banner ad shown" : "banner ad hidden");
    }

    public static void ShowFullScreenAd() { Show("full-screen ad"); }

    // Watched to its end.
    public static bool ShowRewardVideo()
    {
        Show("reward video watched");
        return true;
    }

    public static void PostScore(int score, string leaderboardId)
    {
        sBest[leaderboardId] = Math.Max(score, sBest.GetValueOrDefault(leaderboardId));
        Show("score " + score + " posted to " + leaderboardId);
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
        Show("leaderboard " + leaderboardId + ", best " + sBest.GetValueOrDefault(leaderboardId));
    }

    public static void Share(string text, string url, string image) { Show("share \"" + text + "\" " + url + " " + image); }
    public static void OpenStorePage(string appId) { Show("store page of " + appId); }
    public static void Alert(string message, string button) { Show("alert \"" + message + "\" [" + button + "]"); }
}
