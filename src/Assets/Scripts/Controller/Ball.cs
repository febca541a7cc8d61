using UnityEngine;

public class Ball : MonoBehaviour
{
    public int level;
    public int value;
    public int ballDirection;
    public bool isRotate;
    private int hits;

    public float rotateSpeed = 180f;
    public float impulsePower = 3f;

    void Update()
    {
        if (isRotate)
        {
            transform.Rotate(0, 0, ballDirection * rotateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// 滚入结束 小球落入场地
    /// </summary>
    public void RotateSelf(Vector2 dir)
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        isRotate = true;
        GetComponent<Rigidbody2D>().AddForce(dir * impulsePower, ForceMode2D.Impulse);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.name.Equals("Bullet") || hits >= value)
            return;

        GameController controller = GameController.Instance;
        hits++;
        controller.playerScore += 1;
        controller.process.fillAmount = controller.playerScore / controller.processValue;
        controller.process_Handle.value = controller.playerScore / controller.processValue;
        controller.AddTipsScore();

        if (hits < value)
            return;

        controller.SplitBalls(gameObject);
        if (controller.targetValue == 0 && !controller.isWin)
        {
            controller.isWin = true;
            controller.currentStates = GameStates.GameWin;
            controller.stateChanegd = true;
        }
    }
}
