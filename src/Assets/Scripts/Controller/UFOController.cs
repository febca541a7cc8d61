using UnityEngine;

public class UFOController : MonoBehaviour
{
    public Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.position;
    }

    /// <summary>
    /// 关卡开始 UFO回到起点
    /// </summary>
    public void Init()
    {
        enabled = true;
        transform.position = startPosition;
        GetComponent<Animator>().SetBool("revive", false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Ball") || GameController.Instance.currentStates != GameStates.GameStart || GameController.Instance.isGameOver)
            return;

        Debug.Log("UFO被小球撞到!");
        GameController.Instance.isGameOver = true;
        GameController.Instance.VibrateFunc();
        GameController.Instance.PauseBallsAndCoins();
        if (GameController.Instance.isDeadedAgain)
        {
            GameController.Instance.currentStates = GameStates.GamePause;
        }
        else
        {
            GameController.Instance.currentStates = GameStates.WaitingForRevive;
        }
        GameController.Instance.stateChanegd = true;
    }
}
