using UnityEngine.Events;

/// <summary>
/// The phone's store, game services and share sheet, with the events their answers come back on.
/// Created lazily on first access.
/// </summary>
public class CrossPlatform
{
    private static CrossPlatform sInstance = null;

    public UnityEvent OnRewardVideoCompleteEvent = new UnityEvent();
    public UnityEvent OnWaitingTaskFinishedEvent = new UnityEvent();
    public UnityEvent<string> OnIAPRestoreFinishedEvent = new UnityEvent<string>();
    /// <summary>
    /// Answers "itemId:1" when paid and "itemId:0" when not.
    /// </summary>
    public UnityEvent<string> OnBuyItemFinishedEvent = new UnityEvent<string>();

    private CrossPlatform()
    {
    }

    public static CrossPlatform Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new CrossPlatform();
            }
            return sInstance;
        }
    }

    public void BuyItem(string itemId)
    {
        bool paid = Phone.Buy(itemId);
        OnBuyItemFinishedEvent.Invoke(itemId + ":" + (paid ? 1 : 0));
    }

    /// <summary>
    /// One event per restored item id.
    /// </summary>
    public void RestoreItems()
    {
        foreach (string itemId in Phone.Restore())
        {
            OnIAPRestoreFinishedEvent.Invoke(itemId);
        }
    }

    public void PostScore(int score, string leaderboardId)
    {
        Phone.PostScore(score, leaderboardId);
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        Phone.ShowLeaderboard(leaderboardId);
    }

    public void RateGame(string appId)
    {
        Phone.OpenStorePage(appId);
    }

    public void ShareGame(string text, string url, string image)
    {
        Phone.Share(text, url, image);
    }

    public void ShowAlertDialog(string msg, string btn)
    {
        Phone.Alert(msg, btn);
    }
}
