using UnityEngine;

public class ExtraLife : MonoBehaviour
{
    public static ExtraLife Instance;

    public bool isStart;
    public float countNumber = 8f;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (isStart)
            return;

        countNumber -= Time.unscaledDeltaTime;
        if (countNumber <= 0)
        {
            Debug.Log("复活倒计时结束");
            countNumber = 8f;
            HomePageManager.Instance.StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
        }
    }

    /// <summary>
    /// 看激励广告复活
    /// </summary>
    public void Revive()
    {
        isStart = true;
        SDKManager.Instance.isRevive = true;
        SDKManager.Instance.PlayRewardVideo(revive);
    }

    void revive()
    {
        Debug.Log("复活");
        GameController controller = GameController.Instance;
        HomePageManager.Instance.extraLife.SetActive(false);
        Time.timeScale = 1;
        controller.ufo.enabled = true;
        controller.ufo.GetComponent<Animator>().SetBool("revive", true);
        controller.isDeadedAgain = true;
        controller.currentStates = GameStates.GameStart;
        SDKManager.Instance.isRevive = false;
        controller.ResumeBallsAndCoins();
        SDKManager.Instance.TTT();
    }

    /// <summary>
    /// 放弃复活
    /// </summary>
    public void NoThanks()
    {
        if (GameController.Instance.noThanks)
        {
            isStart = true;
            HomePageManager.Instance.StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
        }
    }
}
