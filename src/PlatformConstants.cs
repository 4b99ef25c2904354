using UnityEngine;

/// <summary>
/// Store, ad network and sharing identifiers used by the platform layer.
/// </summary>
public static class PlatformConstants
{
    //Admob borner id ,screen id and reward id
    public const string admob_banner_id = "YOUR_ADMOB_BANNER_ID";
    public const string admob_screen_id = "YOUR_ADMOB_SCREEN_ID";
    public const string admob_reward_id = "YOUR_ADMOB_REWARD_ID";

    //ChartBoost appid and signature
    public const string chart_boost_appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
    public const string chart_boost_appid = "YOUR_CHARTBOOST_APP_ID";

    //Vungle ---appid and placement id ,include reward and noreward
    public const string vungle_appid = "YOUR_VUNGLE_APP_ID";
    public const string vungle_placementid_reward = "YOUR_VUNGLE_REWARD_PLACEMENT_ID";
    public const string vungle_placementid_screen = "YOUR_VUNGLE_SCREEN_PLACEMENT_ID";

    /// <summary>
    /// Also passed as the id when rating the game.
    /// </summary>
    public const string app_id = "com.example.game.snakevortex";
    public const string leaderboard_id = "YOUR_LEADERBOARD_ID";
    /// <summary>
    /// Must equal the product id the store reports back, since the purchase callback compares
    /// against it.
    /// </summary>
    public const string item_id_remove_ad = "com.example.game.snakevortex.removeads";
    public const string share_thumbimg = "share_thumbimg.jpg";
    public const string share_url = "market://details?id=com.example.game.snakevortex";
    //AD MY Local Url 
    public const string my_web_view_url = "http://wwww.baidu.com";

}
