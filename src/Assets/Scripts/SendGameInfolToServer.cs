using UnityEngine;
using UnityEngine.Networking;

public class SendGameInfolToServer
{
    private static SendGameInfolToServer instance;

    private const string InfoUrl = "https://ads.example/xiaopao/gameInfo";

    public static SendGameInfolToServer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SendGameInfolToServer();
            }
            return instance;
        }
    }

    /// <summary>
    /// 死亡结算 请求双倍金币
    /// </summary>
    public void SendDoubleCoins()
    {
        Send("DoubleCoins");
    }

    /// <summary>
    /// 死亡结算 双倍金币成功
    /// </summary>
    public void SendDoubleCoinsSucceed()
    {
        Send("DoubleCoinsSucceed");
    }

    void Send(string eventName)
    {
        WWWForm wf = new WWWForm();
        wf.AddField("gameId", AdsManager.gameId);
        wf.AddField("event", eventName);
        Debug.Log("向服务器发送游戏信息：" + eventName);
        C_UnityWebRequest.Instance.Post(InfoUrl, wf, (UnityWebRequest obj) =>
        {
            Debug.Log("游戏信息服务器返回：" + obj.downloadHandler.text);
        });
    }
}
