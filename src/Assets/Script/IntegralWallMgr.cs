/*
 * Reports completed offer-wall tasks to a server and keeps the unsent task ids in PlayerPrefs
 * under "LocalTask" as one colon-separated string. GetTaskArray loads that string into taskList,
 * and SendIntegralWallReward posts one task id. When the server replies "succeed",
 * CallBackComplete removes taskList[0] from the stored string and from the list, then sends the
 * new head, so the backlog drains one request at a time. TaskStoredLocally adds a task id to the
 * stored string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class IntegralWallMgr : MonoBehaviour
{
    /// <summary>
    /// Created on first use by GetInstance and reused after that.
    /// </summary>
    private static IntegralWallMgr _Instance = null;

    private const string TaskUrl = "http://203.0.113.10/task/completeTheTask";

    private const string gameId = "YOUR_WALL_GAME_ID";

    //安卓测试设备码
    private const string deviceInfoAndroid_Test = "YOUR_ANDROID_TEST_DEVICE_ID";

    //苹果测试设备码
    private const string deviceInfoIos_Test = "YOUR_IOS_TEST_DEVICE_ID";

    /// <summary>
    /// Queue of pending task ids. CallBackComplete assumes the reply it gets is for taskList[0], so
    /// the task sent must always be the head of this list.
    /// </summary>
    public List<string> taskList = new List<string>();

    public static IntegralWallMgr GetInstance()
    {
        if (_Instance == null)
        {
            // If no instance exists yet, a new GameObject is created to host the component.
            _Instance = new GameObject("_IntegralWallMgr").AddComponent<IntegralWallMgr>();
        }
        return _Instance;
    }


    private void Awake()
    {
    }

    #region  积分墙任务完成发送
    /// <summary>
    /// 发送积分墙奖励信息
    /// </summary>
    /// <param name="task"></param>
    public void SendIntegralWallReward(string task)
    {
        WWWForm wf = new WWWForm();

        wf.AddField("gameId", gameId);

        wf.AddField("deviceInfo", deviceInfoAndroid_Test);

        wf.AddField("taskId", task);

        Debug.Log("向积分墙发送的信息：" + task);

        C_UnityWebRequest.Instance.Post(TaskUrl, wf, CallBackComplete);
    }
    private void CallBackComplete(UnityWebRequest obj)
    {
        Debug.Log("接收到服务器返回的值：" + obj.downloadHandler.text);
        if (obj.downloadHandler.text == "succeed")
        {
            //1.把本地任务清空
            string localTask = PlayerPrefs.GetString("LocalTask");
            // This branch assumes ids are two characters long. For "ab:cd" with head "ab", the
            // index is 0 and Substring(2,1) is ":", so "ab:" is cut and "cd" is left.
            int taskIndex = localTask.IndexOf(taskList[0]);
            // A stored string shorter than 3 characters holds a single id. For example, "ab"
            // becomes empty once the head is replaced.
            if (localTask.Length < 3 && !string.IsNullOrEmpty(localTask))
            {
                localTask = localTask.Replace(taskList[0], string.Empty);
            }
            else if (localTask.Substring(taskIndex + 2, 1) == ":")
            {
                localTask = localTask.Replace(taskList[0] + ":", string.Empty);
            }
            PlayerPrefs.SetString("LocalTask", localTask);

            // List.Remove drops the first equal entry, which is the head.
            taskList.Remove(taskList[0]);
            //2.发送拉取的任务
            if (taskList.Count != 0)
            {
                SendIntegralWallReward(taskList[0]);
            }
            else if (taskList.Count == 0)
            {
                // Once the queue is empty, the stored backlog is cleared completely.
                PlayerPrefs.SetString("LocalTask", null);
            }
        }
        else if (obj.downloadHandler.text == "failed")
        {
            Debug.Log("用户不存在 不会给积分墙加奖励");
        }
    }
    #endregion


    #region 本地积分墙任务在游戏开始时发送

    /// <summary>
    /// Appends to taskList and never clears it, so a second call adds every stored id again.
    /// </summary>
    public void GetTaskArray()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LocalTask")))
        {
            string storagedTask = PlayerPrefs.GetString("LocalTask");
            string[] tasks = storagedTask.Split(':');
            for (int i = 0; i < tasks.Length; i++)
            {
                taskList.Add(tasks[i]);
            }
        }
        else
        {
            Debug.Log("没有积分墙任务等待发送");
        }
    }
    /// <summary>
    /// Only writes PlayerPrefs and never adds to taskList. An empty taskList overwrites the stored
    /// string; otherwise the id is appended after a ":".
    /// </summary>
    public void TaskStoredLocally(string task)
    {
        if (taskList.Count == 0)
        {
            PlayerPrefs.SetString("LocalTask", task);

        }
        else
        {
            PlayerPrefs.SetString("LocalTask", PlayerPrefs.GetString("LocalTask") + ":" + task);
        }
    }
    #endregion
}
