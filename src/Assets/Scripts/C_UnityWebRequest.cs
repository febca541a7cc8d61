using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class C_UnityWebRequest : MonoBehaviour
{
    private static C_UnityWebRequest _Instance = null;

    public static C_UnityWebRequest Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new GameObject("_C_UnityWebRequest").AddComponent<C_UnityWebRequest>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// 发送表单 完成后回调
    /// </summary>
    public void Post(string url, WWWForm form, Action<UnityWebRequest> callback)
    {
        StartCoroutine(PostRequest(url, form, callback));
    }

    IEnumerator PostRequest(string url, WWWForm form, Action<UnityWebRequest> callback)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(url, form))
        {
            yield return request.SendWebRequest();
            Debug.Log("请求完成：" + url);
            callback(request);
        }
    }
}
