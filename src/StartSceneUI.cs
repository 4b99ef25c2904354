/*
 * Drives the start screen: each button handler plays the click sound, then hands off to
 * AudioManager, CrossPlatform or scene loading. Purchase and restore results come back through
 * CrossPlatform events that are subscribed only while the component is enabled. Either outcome can
 * turn ads off permanently through ADManager.
 */
using System;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StartSceneUI : MonoBehaviour
{
    public Button soundButton;
    //动画
    public RectTransform buttonBarTransform;

    // Use this for initialization
    void Start()
    {
        AudioManager.Instance.UpdateSoundButton(soundButton);
        ADManager.showBannerAD(true);
    }



    /***********************************事件回调********************************/
    //内购恢复
    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the CrossPlatform singleton's events never
        // call this component while it is disabled.
        CrossPlatform.Instance.OnIAPRestoreFinishedEvent.AddListener(OnRestoreItemSucceed);
        CrossPlatform.Instance.OnBuyItemFinishedEvent.AddListener(OnBuyRemoveADFinished);
    }

    void OnDisable()
    {
        CrossPlatform.Instance.OnIAPRestoreFinishedEvent.RemoveListener(OnRestoreItemSucceed);
        CrossPlatform.Instance.OnBuyItemFinishedEvent.RemoveListener(OnBuyRemoveADFinished);
    }
    /***********************************事件回调********************************/



    public void startGame()
    {
        AudioManager.Instance.PlayClickSound();
        // Forces a full garbage collection right before the synchronous load replaces this scene
        // with GameScene.
        System.GC.Collect();
        SceneManager.LoadScene("GameScene");
    }


    public void restore()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.RestoreItems();
    }


    public void removeAD()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.BuyItem(PlatformConstants.item_id_remove_ad);
    }

    public void setSound()
    {
        AudioManager.Instance.PlayClickSound();
        AudioManager.Instance.SetSound(soundButton);
    }

    public void OnRestoreItemSucceed(string itemId)
    {
        // The restored item id is ignored, so any successful restore removes ads.
        ADManager.CloseAllADForever();
    }

    public void OnBuyRemoveADFinished(string itemId)
    {
        // Expects id:status. For example, 'com.example.game.snakevortex.removeads:1' splits into
        // the remove-ads id and 1, which closes ads; status 0 or another id leaves them on.
        string[] values = itemId.Split(':');
        if (PlatformConstants.item_id_remove_ad.Equals(values[0]) && int.Parse(values[1]) == 1)
        {
            ADManager.CloseAllADForever();
        }

    }
    public void RateGame()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.RateGame(PlatformConstants.app_id);
    }

    public void showLeaderborad()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.ShowLeaderboard(PlatformConstants.leaderboard_id);
    }

    public void shareGame()
    {
        AudioManager.Instance.PlayClickSound();
        var msg = LeanLocalization.GetTranslationText("Share_Msg");
        CrossPlatform.Instance.ShareGame(msg, PlatformConstants.share_url, PlatformConstants.share_thumbimg);
    }


    public void toggleButtonBar()
    {
        AudioManager.Instance.PlayClickSound();
        // Only the settled scales 1 and 0 toggle, so a tap while the 0.2 s tween is midway sees
        // another scale and does nothing. DOKill stops any running tween before the new one
        // starts.
        if (buttonBarTransform.localScale.x == 1)
        {
            buttonBarTransform.DOKill();
            buttonBarTransform.DOScaleX(0, 0.2f);
        }
        else if (buttonBarTransform.localScale.x == 0)
        {
            buttonBarTransform.DOKill();
            buttonBarTransform.DOScaleX(1, 0.2f);
        }
    }



}
