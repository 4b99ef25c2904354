/*
 * Holds game-wide state, the current GameState and ball count, in one lazily created instance. It
 * also turns localization keys into text for a native alert shown through CrossPlatform.
 */
using Lean.Localization;
using UnityEngine;

public class TheGame
{

    private static readonly object locker = new object();
    private static TheGame sInstance = null;

    private GameState currentState;
    /// <summary>
    /// Starts at 4; the setter accepts any value, including negatives.
    /// </summary>
    private int mCurrentBalls = 4;


    private TheGame()
    {
    }

    public static TheGame Instance
    {
        get
        {
            // Double-checked locking: the unlocked test skips the lock once the instance exists,
            // and the inner test stops two threads from both constructing it.
            if (sInstance == null)
            {
                lock (locker)
                {
                    if (sInstance == null)
                    {
                        sInstance = new TheGame();
                    }
                }
            }
            return sInstance;
        }
    }

    public GameState CurrentState
    {
        get
        {
            return currentState;
        }

        set
        {
            currentState = value;
        }
    }


    public int CurrentBalls
    {
        get
        {
            return mCurrentBalls;
        }

        set
        {
            mCurrentBalls = value;
        }
    }


    public void ShowAlertDialog(string localMsgName, string localBtnName)
    {
        var msg = LeanLocalization.GetTranslation(localMsgName).Text;
        var btn = LeanLocalization.GetTranslation(localBtnName).Text;
        CrossPlatform.Instance.ShowAlertDialog(msg, btn);
    }

}
