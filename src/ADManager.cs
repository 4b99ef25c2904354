/// <summary>
/// Banner, full-screen and reward ads on the phone; once ads are removed, banner and full-screen ads stay away.
/// </summary>
public static class ADManager
{
    private const string KEY_AD_REMOVED = "KEY_AD_REMOVED";

    private static bool IsADRemoved
    {
        get
        {
            return GamePlayerPrefs.GetInt(KEY_AD_REMOVED) == 1;
        }
    }

    public static void showBannerAD(bool show)
    {
        if (!IsADRemoved)
        {
            Phone.SetBanner(show);
        }
    }

    public static void HideBannerAd()
    {
        Phone.SetBanner(false);
    }

    public static void ShowScreenAD()
    {
        if (!IsADRemoved)
        {
            Phone.ShowFullScreenAd();
        }
    }

    public static bool HasRewardAD()
    {
        return Phone.RewardVideoReady;
    }

    /// <summary>
    /// A video watched to its end raises OnRewardVideoCompleteEvent; its closing, OnWaitingTaskFinishedEvent.
    /// </summary>
    public static void ShowRewardAD()
    {
        if (Phone.ShowRewardVideo())
        {
            CrossPlatform.Instance.OnRewardVideoCompleteEvent.Invoke();
        }
        CrossPlatform.Instance.OnWaitingTaskFinishedEvent.Invoke();
    }

    public static void CloseAllADForever()
    {
        GamePlayerPrefs.SetInt(KEY_AD_REMOVED, 1);
        Phone.SetBanner(false);
    }
}
