/*
 * Bridges the game to a native Android ad SDK through JNI calls on com.lali.main.Main. Start
 * requests an interstitial count from a web endpoint and initialises the SDK with the Android
 * channel and app ids. Play and PlayInsert ask the SDK whether the ad id held by
 * SDKArgsEventHandle is loaded. If it is, they show it and keep the callback in videoAction. If
 * not, Play undoes whichever pending reward flag on SDKManager is set, and both methods request a
 * fresh ad. The "__Internal" DllImport functions are declared but not called here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Runtime.InteropServices;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last AdsManager to wake becomes the shared instance.
    /// </summary>
    public static AdsManager Instance;

    public string cidAndroid = "YOUR_ANDROID_CID";
    public string appIdAndroid = "YOUR_ANDROID_APP_ID";
    public string cidIOS = "YOUR_IOS_CID";
    public string appidIOS = "YOUR_IOS_APP_ID";

    /// <summary>
    /// Set only when an ad is actually shown; nothing in this class invokes it.
    /// </summary>
    public Action videoAction;
    [DllImport("__Internal", EntryPoint = "getInstance")]

    private static extern void getInstance(string userId, string cid);

    [DllImport("__Internal", EntryPoint = "adShow")]

    private static extern void adShow(int type, string userId);

    [DllImport("__Internal", EntryPoint = "loadNextAd")]
    public static extern void loadNextAd(int type, string cid, string lastPass);


    void Awake()
    {
        Instance = this;
   
    }
    void Start()
    {
        // The coroutine runs alongside the SDK initialisation rather than before it.
        StartCoroutine(GetInsertAdsInternal());
        Debug.Log("请求广告渠道号：" + cidAndroid + "  " + appIdAndroid);
        InitAdSDK();

    }
    public static string gameId
    {
        get
        {
            // For example, identifier "com.a.b" gives "comab_Android". The "_Android" suffix is
            // added on every platform.
            string gameId = Application.identifier.Replace(".", string.Empty);
            return gameId + "_Android";
        }
    }
    private void InitAdSDK()     //添加广告
    {
        Debug.Log("init");
        // unityInit needs the current Unity activity, which is read from the UnityPlayer class.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject jsq = jClass.CallStatic<AndroidJavaObject>("getInstance");
        jsq.Call("unityInit", activity, cidAndroid, appIdAndroid, "", "1.0");
    }
    /// <summary>
    /// 播放激励视频广告
    /// </summary>
    /// <param name="action"></param>
    public void Play(Action action)
    {
        Debug.Log("Show Reward Ads");
        AndroidJavaClass jClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject jsq = jClass.CallStatic<AndroidJavaObject>("getInstance");

        Debug.Log("loaded:" + SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("判断缓冲接口");
        // Only a return value of exactly 1 counts as loaded; any other value takes the failure
        // path.
        int isloaded = (int)jsq.Call<int>("isLoaded", SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("isloaded " + isloaded);

        if (isloaded == 1)
        {
            jsq.Call("showLoadedAd", cidAndroid, SDKArgsEventHandle.Instance.rewardLoadedAd);
            videoAction = action;
            // This flag is set whenever a reward ad is shown. The failure branch for returning to
            // the game only runs while it is false.
            SDKManager.Instance.isBackGame = true;
        }
        else
        {
            Debug.Log("广告加载失败");
            // Only the first flag that is set, in this order, is handled. Each branch clears its
            // own flag, and the final branch sets isBackGame to true instead.
            if (SDKManager.Instance.isUnlockBg)
            {
                Debug.Log("广告加载失败 关闭切换皮肤UI");
                SDKManager.Instance.isUnlockBg = false;
                GameController.Instance.openSkins = false;
                HomePageManager.Instance.change_bg.transform.DOMoveY(-12, 0.25f);
            }
            else if (SDKManager.Instance.isUnlockCar)
            {
                Debug.Log("广告加载失败 直接购买小车");
                SDKManager.Instance.isUnlockCar = false;
                HomePageManager.Instance.BuyCar();
            }
            else if (SDKManager.Instance.isOfflineRewardsDoubled)
            {
                Debug.Log("广告加载失败 正常积分");
                SDKManager.Instance.isOfflineRewardsDoubled = false;
                HomePageManager.Instance.Offline_Collect_Double(1);
            }
            else if (SDKManager.Instance.isRevive)
            {
                Debug.Log("广告加载失败 复活失败");
                SDKManager.Instance.isRevive = false;
                StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
            }
            else if (SDKManager.Instance.isDeathCoinsDoubled)
            {
                Debug.Log("广告加载失败 未获得双倍金币奖励");
                SDKManager.Instance.isDeathCoinsDoubled = false;
                HomePageManager.Instance.gameOver.GetComponent<GameOver>().GameOverByHand();
            }
            else if (SDKManager.Instance.isChangeCar)
            {
                Debug.Log("切换小车 播放广告");
                // Without an ad, the chosen car is still saved and shown, and the skins panel
                // slides away.
                PlayerPrefs.SetInt("Car", GameController.Instance.carIndex);
                HomePageManager.Instance.UFO.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + GameController.Instance.carIndex);
                SDKManager.Instance.isChangeCar = false;
                HomePageManager.Instance.skins.transform.DOMoveY(-12, 0.25f);
            }
            else if (SDKManager.Instance.isLevelPass)
            {
                Debug.Log("通过关卡播放广告 但是广告没有缓冲好 直接下一关");
                // The level-pass callback still runs without an ad, so the player moves on to the
                // next level.
                action();
                SDKManager.Instance.isLevelPass = false;
            }
            else if (!SDKManager.Instance.isBackGame)
            {
                Debug.Log("返回游戏 奖励广告播放失败");
                HomePageManager.Instance.gameLogin();
                SDKManager.Instance.isBackGame = true;
                StartCoroutine(HomePageManager.Instance.DelayBackGame());
            }
            // Every failed reward attempt requests a new ad of type 3. The interstitial path
            // requests type 1.
            LoadNextAd(3);
        }
    }

    /// <summary>
    /// 播放插屏广告
    /// </summary>
    /// <param name="action"></param>
    public void PlayInsert(Action action)
    {
        Debug.Log("Show Insert Ads");

        AndroidJavaClass jClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject jsq = jClass.CallStatic<AndroidJavaObject>("getInstance");
        Debug.Log("insert:" + SDKArgsEventHandle.Instance.insertLoadedAd);
        int isloaded = (int)jsq.Call<int>("isLoaded", SDKArgsEventHandle.Instance.insertLoadedAd);
        Debug.Log("isloaded " + isloaded);

        if (isloaded == 1)
        {
            jsq.Call("showLoadedAd", cidAndroid, SDKArgsEventHandle.Instance.insertLoadedAd);
            videoAction = action;
            SDKManager.Instance.isBackGame = true;
        }
        else
        {
            Debug.Log("广告加载失败 直接提交比分");
            // On failure the callback is neither stored nor invoked.
            Instance.LoadNextAd(1);
        }
    }

    public void LoadNextAd(int type)
    {
        AndroidJavaClass jClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject jsq = jClass.CallStatic<AndroidJavaObject>("getInstance");
        // Passes only the Android channel id and the ad type to the native loader.
        jsq.Call("loadNextAd", cidAndroid, type);
    }

    IEnumerator GetInsertAdsInternal()
    {
        WWW getData = new WWW("https://ads.example/xiaopao/getAdvNum?gameId=" + gameId);
        yield return getData;
        Debug.Log("插屏广告数值：" + getData.text);
        int insertAds;
        // The values on GameController change only when the response text parses as an integer;
        // any other response leaves them untouched.
        if (int.TryParse(getData.text, out insertAds))//最新
        {
            GameController.Instance.getInsertAds = insertAds;
            GameController.Instance.isLastestNumer = true;

        }
    }
}
