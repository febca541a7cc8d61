/*
 * Persistent singleton that marks which reward a pending ad is for and starts rewarded or
 * interstitial playback through AdsManager. Each reward method first clears
 * AdsManager.videoAction, then sets its flag, then passes a callback that clears the flag and
 * grants the reward. SDKArgsEventHandle reads isRevive, isDeathCoinsDoubled and isLevelPass when
 * an ad finishes or is closed. It also sets the frame rate, checks network reachability and ends
 * the revive invincibility after a delay.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SDKManager : MonoBehaviour {


    public static SDKManager Instance;
    
    /// <summary>
    /// Only one of these flags should be set at a time, because the close handler checks them in a
    /// fixed order and handles only the first that is set.
    /// </summary>
    public bool isRevive;
    public bool isDeathCoinsDoubled;
    public bool isOfflineRewardsDoubled;
    public bool isUnlockBg;
    public bool isUnlockCar;
    public bool isChangeCar;
    public bool isBackGame;//暂时不用上
    public bool isLevelPass;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        //设置帧率60
        Application.targetFrameRate = 60;
    }
    /// <summary>
    /// 判断是否有网络
    /// </summary>
    /// <returns></returns>
    public bool IsCanConnect()
    {
        // Reports only whether a network route exists, not whether a request will succeed; any
        // state other than carrier data or local network returns false.
        bool netstate = false;
        //无网络
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            netstate = false;
        }
        //3g
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            netstate = true;
        }
        //wifi
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            netstate = true;
        }
        return netstate;
    }
    /// <summary>
    /// 看激励广告
    /// </summary>
    /// <param name="rewardAction">看完激励广告回调action</param>
    public void PlayRewardVideo(Action rewardAction)
    {
        AdsManager.Instance.Play(rewardAction);
    }
    public void PlayInsertVideo(Action rewardAction)
    {
        AdsManager.Instance.PlayInsert(rewardAction);
    }
    /// <summary>
    /// 死亡结算双倍金币
    /// </summary>
    public void DoubleDeathCoins()
    {
        // The previous callback is dropped before a new ad starts, so a stale reward from an
        // earlier request cannot run.
        AdsManager.Instance.videoAction = null;
        isDeathCoinsDoubled = true;
        // The server is told of the attempt before playback and again in the callback on success.
        SendGameInfolToServer.Instance.SendDoubleCoins();
        AdsManager.Instance.Play(
            new Action(() =>
            {
                Debug.Log("观看广告 死亡结算的金币翻倍");
                SendGameInfolToServer.Instance.SendDoubleCoinsSucceed();
                isDeathCoinsDoubled = false;
                
                
                HomePageManager.Instance.gameOver.GetComponent<GameOver>().GameOverByHand();

                // The bonus is added and then zeroed, so running the callback a second time would
                // add nothing.
                GameData.Instance.Coins += GameController.Instance.bonus;
                
                GameController.Instance.bonus = 0;
                HomePageManager.Instance.playerCoins.text = GameData.Instance.Coins.ToString();
				HomePageManager.Instance.playerCoins1.text = GameData.Instance.Coins.ToString();
			}
            )
            );
    }
    //设置进入ufo界面 无法爆炸
    public void TTT()
    {
        // Clears isGameOver and the UFO's revive animation flag after 4 seconds.
        StartCoroutine(WhoseYourDad(4.0f));
    }
    public IEnumerator WhoseYourDad(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Debug.Log("复活无敌已经关闭!");
        GameController.Instance.isGameOver = false;
        GameController.Instance.ufo.GetComponent<Animator>().SetBool("revive", false);
    }
    /// <summary>
    /// 离线奖励广告
    /// </summary>
    public void Offline_Income_Ads()
    {
        AdsManager.Instance.videoAction = null;
        isOfflineRewardsDoubled = true;
        AdsManager.Instance.Play(
            new Action(() =>
            {
                Debug.Log("双倍离线金币奖励");
                isOfflineRewardsDoubled = false;
                // The doubled value is only computed and logged here.
                int bonus = GameController.Instance.bonus * 2; 
                Debug.Log("观看广告 死亡结算金币翻倍:" + bonus);
            }
            )
            );
    }
    /// <summary>
    /// 解锁地图广告
    /// </summary>
    public void Unlock_Maps_Ads()
    {
        AdsManager.Instance.videoAction = null;
        isUnlockBg = true;
        AdsManager.Instance.Play(
            new Action(() =>
            {
                isUnlockBg = false;
                GameController.Instance.openSkins = false;
                // Slides the background changer to world y -12 over 0.25 seconds with DOTween.
                HomePageManager.Instance.change_bg.transform.DOMoveY(-12, 0.25f);
                
                
            }
            )
            );
    }
    public void BuyCars_Ads()
    {
        // Buys the car directly, without playing an ad or setting isUnlockCar or isChangeCar.
        HomePageManager.Instance.BuyCar();
    }

}
