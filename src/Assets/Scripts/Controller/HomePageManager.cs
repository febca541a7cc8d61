using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePageManager : MonoBehaviour
{
    public static HomePageManager Instance;

    public GameObject change_bg;
    public GameObject skins;
    public GameObject UFO;
    public GameObject gameOver;
    public GameObject gameWin;
    public GameObject share;
    public GameObject extraLife;
    public GameObject extraLife_Info;
    public GameObject noThanks;
    public GameObject gameOver_TipsToContinue;
    public GameObject gameOver_TipsToContinue_NoAds;
    public GameObject gameWin_TipsToContinue;

    public Text playerCoins;
    public Text playerCoins1;
    public Text level_Text;
    public Text gameOver_RewardCoin;
    public Text gameWin_LevelCleared;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        playerCoins.text = GameData.Instance.Coins.ToString();
        playerCoins1.text = GameData.Instance.Coins.ToString();
        UFO.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + PlayerPrefs.GetInt("Car"));

        gameLogin();

        //本地积分墙任务在游戏开始时发送
        IntegralWallMgr.GetInstance().GetTaskArray();
        if (IntegralWallMgr.GetInstance().taskList.Count > 0)
        {
            IntegralWallMgr.GetInstance().SendIntegralWallReward(IntegralWallMgr.GetInstance().taskList[0]);
        }
    }

    /// <summary>
    /// 点击开始游戏
    /// </summary>
    public void TapToPlay()
    {
        if (GameController.Instance.currentStates != GameStates.Home)
            return;

        Debug.Log("点击开始游戏");
        gameOver.transform.DOMoveY(-12, 0.25f);
        gameWin.transform.DOMoveY(-12, 0.25f);
        GameController.Instance.currentStates = GameStates.WaitingStart;
        GameController.Instance.stateChanegd = true;
        GameController.Instance.isFirstClick = true;
    }

    /// <summary>
    /// 登录 计算离线金币
    /// </summary>
    public void gameLogin()
    {
        long now = DateTime.Now.Ticks;
        long last = long.Parse(PlayerPrefs.GetString("LoginTime", now.ToString()));
        int minutes = (int)TimeSpan.FromTicks(now - last).TotalMinutes;
        GameController.Instance.OfflineCoins = (int)(minutes * GameData.Instance.OfflineIncome);
        PlayerPrefs.SetString("LoginTime", now.ToString());
        Debug.Log("离线分钟数：" + minutes + " 离线金币：" + GameController.Instance.OfflineCoins);
    }

    public void Offline_Collect_Double(int multiple)
    {
        GameData.Instance.Coins += GameController.Instance.OfflineCoins * multiple;
        Debug.Log("领取离线金币：" + GameController.Instance.OfflineCoins * multiple);
        GameController.Instance.OfflineCoins = 0;
        playerCoins.text = GameData.Instance.Coins.ToString();
        playerCoins1.text = GameData.Instance.Coins.ToString();
    }

    /// <summary>
    /// 解锁并选中小车
    /// </summary>
    public void BuyCar()
    {
        int carIndex = GameController.Instance.carIndex;
        Debug.Log("购买小车：" + carIndex);
        GameData.Instance.BuyCar = carIndex;
        PlayerPrefs.SetInt("Car", carIndex);
        UFO.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + carIndex);
        skins.transform.DOMoveY(-12, 0.25f);
    }

    public IEnumerator FromExtraLifeToGameOver()
    {
        extraLife_Info.transform.DOMoveY(12.7f, 0.3f).SetUpdate(true);
        yield return WaitRealtime(0.3f);
        GameController.Instance.currentStates = GameStates.GamePause;
        GameController.Instance.stateChanegd = true;
        extraLife.SetActive(false);
    }

    public IEnumerator GameOverAction(int abletouse)
    {
        gameOver.transform.DOMoveY(0, 0.3f).SetUpdate(true);
        yield return WaitRealtime(0.3f);
        if (abletouse == 1)
        {
            gameOver_TipsToContinue.transform.DOScale(1f, 0.3f).SetUpdate(true);
        }
        else
        {
            gameOver_TipsToContinue_NoAds.transform.DOScale(1f, 0.3f).SetUpdate(true);
        }
    }

    public IEnumerator WinTweenAction()
    {
        gameWin.transform.DOMoveY(0, 0.3f).SetUpdate(true);
        yield return WaitRealtime(0.3f);
        gameWin_TipsToContinue.transform.DOScale(1f, 0.3f).SetUpdate(true);
        yield return WaitRealtime(1f);

        GameController controller = GameController.Instance;
        int n = controller.isLastestNumer ? controller.getInsertAds : controller.defaultInsertAds;
        if (n > 0 && GameData.Instance.GameLevel % n == 0)
        {
            Debug.Log("过关 播放激励广告");
            SDKManager.Instance.isLevelPass = true;
            SDKManager.Instance.PlayRewardVideo(nextLevel);
        }
        else
        {
            nextLevel();
        }
    }

    void nextLevel()
    {
        Debug.Log("进入下一关");
        GameData.Instance.GameLevel += 1;
        GameController.Instance.GameWin_ResetData();
        GameController.Instance.ClearBallsAndCoins();
        GameController.Instance.UpdateUI();
        GameController.Instance.currentStates = GameStates.Home;
    }

    public IEnumerator DelayBackGame()
    {
        yield return WaitRealtime(0.5f);
        if (GameController.Instance.currentStates == GameStates.GameStart)
        {
            Debug.Log("返回游戏");
            Time.timeScale = 1;
            GameController.Instance.ufo.enabled = true;
            GameController.Instance.ResumeBallsAndCoins();
        }
    }

    public void ShareClose()
    {
        share.transform.DOMoveY(-12, 0.25f);
    }

    IEnumerator WaitRealtime(float seconds)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + seconds)
        {
            yield return null;
        }
    }
}
