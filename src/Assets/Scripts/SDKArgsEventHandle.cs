/*
 * Receives ad SDK results sent from native iOS code as strings and turns them into game actions.
 * AdsEventHandler takes a numeric event code, optionally followed by "##" and a payload, and
 * updates sdkMessage in a switch. That switch drives AdsManager, SDKManager, GameController and
 * HomePageManager. doNotCLOSED links a finished event to the close event that may follow it. The
 * other public methods take a "true" or other string, store it as a flag and call the native
 * loadNextAd binding.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
/// <summary>
/// SDK参数回传函数定义
/// </summary>
public class SDKArgsEventHandle : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so the most recently woken instance wins; DontDestroyOnLoad keeps it
	/// alive across scene loads.
	/// </summary>
	static public SDKArgsEventHandle Instance;
	/// <summary>
	/// Name of the last event handled by the switch, used in later log lines.
	/// </summary>
	public string sdkMessage = string.Empty;
	/// <summary>
	/// Kept between calls; each call overwrites it with the parsed event code before the switch
	/// reads it.
	/// </summary>
	private int tempEventStr;
	/// <summary>
	/// Set on AD_FINISHED so that a later AD_CLOSED, while online, only clears it and returns,
	/// skipping the failure branches and ad reloads.
	/// </summary>
	public bool doNotCLOSED;
	/// <summary>
	/// Both hold the whole text after "##" for event code 6, including the part before
	/// "&amp;&amp;", not just the type.
	/// </summary>
	public string rewardLoadedAd;
	public string insertLoadedAd;
	/// <summary>
	/// These four mirror the last string answer from the native side; each is true only for an
	/// exact lowercase "true".
	/// </summary>
	public bool rewardCanShow;
	public bool insertCanShow;
	public bool willShow;
	public bool completed;
	private void Awake()
	{         

        Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	////////////////////////////////////////  iOS接口处理函数

	/// <summary>
	/// 广告事件监听
	/// </summary>
	/// <param name="eventStr">事件类型</param>
	public void AdsEventHandler(string eventStr)
	{
		Debug.Log("广告sdk监听!");
		// Example: "6##abc&&3" splits into "6" and "abc&&3", while a bare "2" goes to the else
		// branch; Convert.ToInt32 throws on text that is not a number.
		if (eventStr.Contains("##"))
		{
			string[] sss = Regex.Split(eventStr, "##");
			Debug.Log("str[0]:" + sss[0]);
			Debug.Log("str[1]:" + sss[1]);
			tempEventStr = System.Convert.ToInt32(sss[0]);


			// Code 6 reports an ad load result and still falls through to the switch below with
			// tempEventStr equal to 6.
			if (tempEventStr == 6)
			{
				if ("error".Equals(sss[1]))
				{
                    Debug.Log("load ad error");
				}
				else
				{	//去除CID  分离出type
					Debug.Log (("sss[1]--->" + sss[1]));
					// For "abc&&3" the type is 3, so rewardLoadedAd becomes "abc&&3"; int.Parse
					// throws if the second part is missing or not a number.
					string[] sss1 = Regex.Split(sss[1], "&&");

					Debug.Log("str1[0]:" + sss1[0]);
					Debug.Log("str1[1]:" + sss1[1]);
					// 广告类型
					int type = int.Parse (sss1[1]);
					Debug.Log ("当前请求广告类型：" + type);
					if (type == 1) {
						//插屏广告已加载
						insertLoadedAd = sss [1];
						Debug.Log ("insertLoadedAd:" + insertLoadedAd);
					}

					if (type == 3) {
						//激励广告已加载
						rewardLoadedAd = sss [1];
						Debug.Log ("rewardLoadedAd: " + rewardLoadedAd);
					}
				}
			}
		}
		else
		{
			tempEventStr = System.Convert.ToInt32(eventStr);
		}
		// Both the plain and the "##" forms reach this switch.
		switch (tempEventStr)
		{
			case AdsConst.AD_INIT_DONE: // 初始化成功			
				sdkMessage = "AD_INIT_DONE";
                Debug.Log("初始化成功!");
				break;

			case AdsConst.AD_INIT_FAILED:  // 初始化失败				
				sdkMessage = "AD_INIT_FAILED";
                Debug.Log("初始化失败!");
				break;

			case AdsConst.AD_FINISHED:	//广告回调  广告已经看完
				sdkMessage = "AD_FINISHED";
                Debug.Log("AD_FINISHED");
				//加载下一个广告			
				AdsManager.Instance.LoadNextAd(AdsConst.AD_REWAND_VIDEO);
                doNotCLOSED = true;

				AdsManager.Instance.videoAction.Invoke();
				// Revive takes priority over level pass; only the level-pass flag is cleared here,
				// and isRevive is left as it is.
				if (SDKManager.Instance.isRevive)
				{
					GameController.Instance.currentStates = GameStates.GameStart;
				}
				else if (SDKManager.Instance.isLevelPass)
				{
					Debug.Log("过关激励广告回调");
					SDKManager.Instance.isLevelPass = false;
				}

                Debug.Log("sdkMessage:" + sdkMessage + " 收到回调事件");
			    break;

			case AdsConst.AD_CLOSED: //广告回调  中途退出事件

				sdkMessage = "AD_CLOSED";
                Debug.Log("AD_CLOSED");	
				//恢复页面和游戏
				StartCoroutine(HomePageManager.Instance.DelayBackGame());
				GameController.Instance.openCar = true;
				// Offline, the flag is cleared and nothing is reloaded, since no request could
				// reach the server.
				if (!SDKManager.Instance.IsCanConnect())
				{
					doNotCLOSED = false;
				}
				else {
					if (doNotCLOSED)
					{
						doNotCLOSED = false;
						return;
					}
					// Only the first matching flag is handled, in the order revive, doubled coins,
					// level pass; each branch clears its flag except level pass.
					if (SDKManager.Instance.isRevive)
					{
						Debug.Log("广告加载失败 复活失败");
						SDKManager.Instance.isRevive = false;
						ExtraLife.Instance.countNumber = 8f;
						StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
					}
					else if (SDKManager.Instance.isDeathCoinsDoubled)
					{
						Debug.Log("广告加载失败 未获得双倍金币奖励");
						SDKManager.Instance.isDeathCoinsDoubled = false;
						HomePageManager.Instance.gameOver.GetComponent<GameOver>().GameOverByHand();
					}
					else if (SDKManager.Instance.isLevelPass)
					{
						Debug.Log("关闭插屏广告 进入下一关");
						AdsManager.Instance.videoAction.Invoke();

					}
				
					// Both ad types are requested again after a close, whichever branch ran.
					AdsManager.Instance.LoadNextAd(AdsConst.AD_INTERSTITIAL_VIDEO);
					Debug.Log("sdkMessage:" + sdkMessage + " 广告中途被关闭");
					//加载下一个广告
					AdsManager.Instance.LoadNextAd(AdsConst.AD_REWAND_VIDEO);
				}
                break;

			// The first-load events only request the matching ad type; AD_NEXT_AD_LOADED changes
			// nothing but sdkMessage.
			case AdsConst.AD_ONE_THIRD_REWORD_LOADED:	 //第一次加载激励广告			
				sdkMessage = "AD_ONE_THIRD_REWORD_LOADED";
                Debug.Log("从服务器第一次获取激励广告数值");
				AdsManager.Instance.LoadNextAd(AdsConst.AD_REWAND_VIDEO);
				break;

			case AdsConst.AD_ONE_THIRD_INTERS_LOADED:	//第一次加载插屏广告			
				sdkMessage = "AD_ONE_THIRD_INTERS_LOADED";
                Debug.Log("从服务器第一次获取插屏广告数值");
				AdsManager.Instance.LoadNextAd(AdsConst.AD_INTERSTITIAL_VIDEO);
				break;
			case AdsConst.AD_NEXT_AD_LOADED:			//第二次加载广告
				sdkMessage = "AD_NEXT_AD_LOADED";
				Debug.Log("从服务器获取广告号");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// "__Internal" binds to a native function linked into the iOS player, so this call works only
	/// in iOS builds.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void loadNextAd(int type,string cid,string lastPass);
	/// <summary>
	/// 判断激励广告是否加载完成
	/// </summary>
	/// <returns><c>true</c>, if can show was rewarded, <c>false</c> otherwise.</returns>
	/// <param name="canshow">If set to <c>true</c> canshow.</param>
	public bool RewardCanShow (string canshow){
		// Only the exact string "true" counts; when it does, the rewarded ad is requested, and the
		// assignment expression returns the stored flag.
		if (canshow == "true") {
			Debug.Log ("请求激励广告数值");
			loadNextAd (AdsConst.AD_REWAND_VIDEO, AdsManager.Instance.cidIOS , string.Empty);
			return rewardCanShow = true; 
		} else {
			Debug.Log ("激励广告未加载完毕");
			Debug.Log ("canshow:" + canshow);
			return rewardCanShow = false; 
		}
	}
	/// <summary>
	/// 判断插屏广告是否加载完成
	/// </summary>
	/// <returns><c>true</c>, if move show was insered, <c>false</c> otherwise.</returns>
	/// <param name="canshow">If set to <c>true</c> canshow.</param>
	public bool InsertCanShow (string canshow){
		if (canshow == "true") {
			Debug.Log ("请求插屏广告数值");
			loadNextAd (AdsConst.AD_INTERSTITIAL_VIDEO, AdsManager.Instance.cidIOS , string.Empty);
			return insertCanShow = true; 
		} else {
			Debug.Log ("插屏广告未加载完毕");
			Debug.Log ("canshow:" + canshow);
			return insertCanShow = false; 
		}
	}
	/// <summary>
	/// hands the show that if the ad will be showed.
	/// </summary>
	/// <returns><c>true</c>, if show was the handed, <c>false</c> otherwise.</returns>
	/// <param name="willshow">If set to <c>true</c> the ad will be shown.</param>
	public bool WillShow (string willshow)
	{
		// Only stores the answer; it does not start or stop playback.
		if (willshow == "true") {
			return willShow = true;
		} else {
			Debug.Log ("广告播放失败");
			return willShow = false;
		}
	}
	/// <summary>
	/// 广告回调
	/// </summary>
	/// <param name="completed">If set to <c>true</c> the ad has completed.</param>
	public void HasCompleted (string completed)
	{
		// Success runs the reward callback like AD_FINISHED but does not set doNotCLOSED or clear
		// isLevelPass; failure requests both ad types again.
		if (completed == "true") {
			//加载下一个广告
			loadNextAd (AdsConst.AD_REWAND_VIDEO, AdsManager.Instance.cidIOS, string.Empty);

			AdsManager.Instance.videoAction.Invoke();
			if (SDKManager.Instance.isRevive)
			{
				GameController.Instance.currentStates = GameStates.GameStart;
			}
			Debug.Log ("sdkMessage:" + sdkMessage + " 收到回调事件");
		} else {
			loadNextAd (AdsConst.AD_REWAND_VIDEO, AdsManager.Instance.cidIOS, string.Empty);
			loadNextAd(AdsConst.AD_INTERSTITIAL_VIDEO,AdsManager.Instance.cidIOS,string.Empty);
		}
	}
}
