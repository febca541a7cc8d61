/*
 * Shares text or an image on Android through a Java plugin class and declares a native iOS share
 * function. Start builds the share links and begins copying the bundled share image from streaming
 * assets into persistent storage, then records its path in imgPath. ShareImage uses imgPath as a
 * readiness check and, when it is still empty, runs the copy again before sharing from its
 * callback. onPageStarted and onPageFinished are callbacks by name; the finished one closes the
 * share UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.InteropServices;
public class ShareData
{
    public string type;
    public string title;
    public string picture;
    public string url;
    public string appUrl;

}
public class ShareManager : MonoBehaviour
{
    public static ShareManager instance;
    /// <summary>
    /// Opening line of the Twitter post; the link follows after a tab and newline.
    /// </summary>
    private string twTxt = "Come experience a refreshing shooting game";
    private string fbURL;
    private string twURL;
    private string imgPath;
    private string imgUrl;

    /// <summary>
    /// Linked into the iOS player like the ad binding; the Android share paths below do not use it.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void ShareOnIOS(string url, string title, string picture, string appUrl);

    private void Awake()
    {
        // Unlike the SDK singletons, this one is not kept across scene loads.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Both links append AdsManager.gameId, so its value must be set before Start runs.
        fbURL = "https://www.share-host.example/page/shareInviteCode?code=1&ios=1&android=1&gameId=" + AdsManager.gameId;
        twURL = "https://www.share-host.example/page/shareInviteCode?code=1&ios=1&android=1&gameId=" + AdsManager.gameId;
        // Streaming assets are read through WWW because on Android they sit inside the package and
        // cannot be opened as plain files.
        imgUrl = Application.streamingAssetsPath + "/shareImg.jpg";
        Debug.Log(imgUrl);
		// The null callback means this run only prepares imgPath for a later share.
		StartCoroutine (WritePic(imgUrl, null));
    }
    /// <summary>
    /// fbShare
    /// </summary>
    public void ShareFabeBook()
    {
        ShareText(fbURL,"facebook","https://www.facebook.com/");
    }
    /// <summary>
    /// twitterShare
    /// </summary>
    public void ShareTwitter()
    {
        ShareImage(twTxt + "\t\n" + twURL , imgUrl, "twitter",  "https://twitter.com");
    }
    void ShareText(string fblink,string appName, string appUrl)
    {
        // The using block disposes the Java proxy as soon as the call returns.
        using (AndroidJavaObject jo = new AndroidJavaObject("com.nevzatarman.unityextras.UnityExtras"))
        {
            jo.Call("shareText", fblink, appName, appUrl);
        }
    }



    /// <summary>
    /// 分享图片
    /// </summary>
    /// <param name="content">Content.分享文案</param>
    /// <param name="imgUrl">Image URL.图片WWW地址</param>
    void ShareImage(string content, string imgUrl,string appName,  string appUrl)
    {
        // An empty imgPath means the copy has not finished; the share then runs inside the
        // callback after the file is written.
        if (string.IsNullOrEmpty(imgPath))
        {
            WriteIntoPic(imgUrl, () =>
            {
                using (AndroidJavaObject jo = new AndroidJavaObject("com.nevzatarman.unityextras.UnityExtras"))
                {
                    jo.Call("shareImage", content, imgPath, appName,  appUrl);
                }

            });
        }
        else
        {
            using (AndroidJavaObject jo = new AndroidJavaObject("com.nevzatarman.unityextras.UnityExtras"))
            {
                jo.Call("shareImage", content, imgPath, appName,  appUrl);
            }
           
        }
    }
    /// <summary>
    /// 启动APP
    /// </summary>
    /// <param name="appPkg">App pkg.App包名</param>
    /// <param name="marketPkg">Market pkg.市场包名</param>
    public void StartApp(string appPkg, string marketPkg)
    {
        using (AndroidJavaObject jo = new AndroidJavaObject("com.nevzatarman.unityextras.UnityExtras"))
        {
            // Passes both package names straight to the Java side, which chooses what to open.
            jo.Call("startApp", appPkg, marketPkg);
        }
    }


    /// <summary>
    /// 将图片地址转成WWW,并写入沙盒中
    /// </summary>
    /// <param name="imgUrl">Image URL.需要分享图片地址</param>
    public void WriteIntoPic(string imgUrl, Action action)
    {
        StartCoroutine(WritePic(imgUrl, action));
    }

    /// <summary>
    /// The image is decoded, re-encoded to JPEG and written to the persistent data path under the
    /// name share.png, which GetWWWPath then returns.
    /// </summary>
    IEnumerator WritePic(string imgUrl, Action action)
    {
        using (WWW www = new WWW(imgUrl))
        {
            yield return www;
            if (www.isDone)
            {
                Debug.Log("OJBK" + www.bytes);
				Texture2D texture = www.texture;
				byte[] bytse = texture.EncodeToJPG ();
				File.WriteAllBytes (Application.persistentDataPath + "/share.png" , bytse);
                imgPath = GetWWWPath();
                Debug.Log(imgPath);
                // A short pause after writing, before the callback shares the file.
                yield return new WaitForSeconds(0.02f);
                if (action != null)
                {
                    action.Invoke();
                }
            }
        }
    }
    /// <summary>
    /// 分享起始时调用
    /// </summary>
    /// <param name="s">S.鬼知道传什么.</param>
    public void onPageStarted(string s)
    {
        Debug.Log("打开分享 开始回调");
    }
    /// <summary>
    /// 分享结束回调
    /// </summary>
    /// <param name="s">S.鬼知道传什么.</param>
    public void onPageFinished(string s)
    {
        Debug.Log("分享回调 关闭分享页面");
		// Ends the share flow by telling HomePageManager to close its share UI.
		HomePageManager.Instance.ShareClose ();
    }

    /// <summary>
    /// Gets the www path.
    /// </summary>
    /// <returns>The www path.</returns>
    public static string GetWWWPath()
    {
        string retPath = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                retPath = "file://" + Application.persistentDataPath + "/share.png";
                break;
            case RuntimePlatform.IPhonePlayer:
                retPath = Application.persistentDataPath + "/share.png";
                break;
            case RuntimePlatform.Android:
                retPath = "file://" + Application.persistentDataPath + "/share.png";
                break;
            default:
                break;
        }
        return retPath;
    }

}
