/*
 * Implements a coin pickup. When an object named "UFO" enters its trigger, the coin adds its
 * income-boosted value to the saved coins and run totals, refreshes both coin labels, spawns a
 * score popup under the "ScoreCanvas" object, and flies to a target before destroying itself.
 * Touching "Plane" while slow adds drag.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour
{
    //积分值
    public int value;

    GameObject pop;//积分弹出事件

    GameObject parent;//积分弹出挂载在使用的父物体
    void Start()
    {
        pop = Resources.Load<GameObject>("Prefabs/PopupScore");
        parent = GameObject.FindGameObjectWithTag("ScoreCanvas");
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("金币碰触的物体名称：" + other.name);
        if (other.name.Equals("UFO"))
        {
            // Adding 0.95 before truncating rounds up any fraction of at least 0.05. For example,
            // value 10 with CoinsIncome 25 gives 10 × 1.25 + 0.95 = 13.45, which becomes 13.
            int goldValue = (int)(value * (1 + GameData.Instance.CoinsIncome / 100) + 0.95f);
            GameController.Instance.totalGold += goldValue;


            GameData.Instance.Coins += goldValue;
            GameController.Instance.bonus += goldValue;

            HomePageManager.Instance.playerCoins.text = GameData.Instance.Coins.ToString();
            HomePageManager.Instance.playerCoins1.text = GameData.Instance.Coins.ToString();


            Vector3 pos = transform.position;
            GameObject po = Instantiate(pop, pos, Quaternion.identity, parent.transform);
            // The popup shows the base value, not the boosted goldValue.
            po.transform.GetChild(0).GetComponent<Text>().text = "$" + value;

            // Disabling the collider stops a second overlap from paying out again during the
            // fly-away.
            transform.GetComponent<Collider2D>().enabled = false;

            transform.DOScale(0.4f, 1);
            transform.DOMove(GameController.Instance.goldEnd_Pos.position, 0.8f).OnComplete(() =>
            {
                Destroy(transform.gameObject);
            });
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.name.Equals("Plane"))
        {
            // Any upward speed below 1, including falling, triggers the drag.
            if (transform.GetComponent<Rigidbody2D>().velocity.y < 1.0f)
            {
                StartCoroutine(AddLinearDrag(transform.gameObject));
            }
        }
    }
    IEnumerator AddLinearDrag(GameObject go)
    {
        Rigidbody2D rig = go.transform.GetComponent<Rigidbody2D>();
        // Drag is applied at once; the yield only ends the coroutine on the next frame.
        rig.drag = 1.0f;
        yield return null;
    }
}
