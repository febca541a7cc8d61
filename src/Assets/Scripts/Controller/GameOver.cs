using DG.Tweening;
using UnityEngine;

public class GameOver : MonoBehaviour
{
    /// <summary>
    /// 离开结算界面 回到主页
    /// </summary>
    public void GameOverByHand()
    {
        Debug.Log("离开结算界面");
        transform.DOMoveY(-12, 0.25f).SetUpdate(true).OnComplete(() =>
        {
            GameController controller = GameController.Instance;
            Time.timeScale = 1;
            controller.currentStates = GameStates.Home;
            controller.ufo.Init();
            controller.GameOver_ResetData();
            controller.ClearBallsAndCoins();
            controller.UpdateUI();
            controller.AddTipsScore();
        });
    }
}
