using System;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    SDKArgsEventHandle sdk
    {
        get { return SDKArgsEventHandle.Instance; }
    }

    [Fact]
    public void LoadedEventsRecordTheirAdAndBadFormsRecordNothing()
    {
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##cid&&1");
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##cid&&3");
        Assert.Equal("cid&&1", sdk.insertLoadedAd);
        Assert.Equal("cid&&3", sdk.rewardLoadedAd);

        sdk.insertLoadedAd = sdk.rewardLoadedAd = null;
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##error");
        Assert.Contains("load ad error", Log);
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##cid");
        Assert.Contains("IndexOutOfRangeException", Log);
        Send("SDKArgsEventHandle", "AdsEventHandler", "loaded");
        Assert.Contains("FormatException", Log);
        Assert.Null(sdk.insertLoadedAd);
        Assert.Null(sdk.rewardLoadedAd);
    }

    [Fact]
    public void SdkEventsAreLoggedAndFirstLoadsAskForTheNextAdOfTheirType()
    {
        AdEvent(AdsConst.AD_INIT_DONE);
        Assert.Equal("AD_INIT_DONE", sdk.sdkMessage);
        AdEvent(AdsConst.AD_INIT_FAILED);
        Assert.Equal("AD_INIT_FAILED", sdk.sdkMessage);
        AdEvent(AdsConst.AD_ONE_THIRD_REWORD_LOADED);
        Assert.EndsWith("loadNextAd(YOUR_ANDROID_CID, 3)", Log.Trim());
        AdEvent(AdsConst.AD_ONE_THIRD_INTERS_LOADED);
        Assert.EndsWith("loadNextAd(YOUR_ANDROID_CID, 1)", Log.Trim());
    }

    [Fact]
    public void AClosedAdGoesByItsBranches()
    {
        int calls = 0;
        AdsManager.Instance.videoAction = () => calls++;
        Application.internetReachability = NetworkReachability.NotReachable;
        sdk.doNotCLOSED = true;
        AdEvent(AdsConst.AD_CLOSED);
        Assert.False(sdk.doNotCLOSED);

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        sdk.doNotCLOSED = true;
        SDKManager.Instance.isLevelPass = true;
        AdEvent(AdsConst.AD_CLOSED);
        Assert.False(sdk.doNotCLOSED);
        Assert.Equal(0, calls);
        AdEvent(AdsConst.AD_CLOSED);
        Assert.Equal(1, calls);
        Assert.EndsWith("loadNextAd(YOUR_ANDROID_CID, 3)", Log.Trim());

        SDKManager.Instance.isLevelPass = false;
        SDKManager.Instance.isDeathCoinsDoubled = true;
        HomePageManager.Instance.gameOver.transform.position = new Vector3(0, 0, 0);
        AdEvent(AdsConst.AD_CLOSED);
        Frames(30);
        Assert.False(SDKManager.Instance.isDeathCoinsDoubled);
        Assert.Equal(-12, HomePageManager.Instance.gameOver.transform.position.y);
    }

    [Fact]
    public void AnInterstitialIsShownWhenLoadedElseTheNextIsAskedFor()
    {
        SDKManager.Instance.PlayInsertVideo(null);
        Assert.EndsWith("loadNextAd(YOUR_ANDROID_CID, 1)", Log.Trim());

        AndroidJavaObject.answers["isLoaded"] = "1";
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##cid&&1");
        SDKManager.Instance.PlayInsertVideo(null);
        Assert.Contains("showLoadedAd(YOUR_ANDROID_CID, cid&&1)", Log);
    }

    [Fact]
    public void TheIosCallbacksAnswerAndReachTheNativeLibrary()
    {
        Assert.True(sdk.RewardCanShow("true"));
        Assert.False(sdk.RewardCanShow("false"));
        Assert.True(sdk.InsertCanShow("true"));
        Assert.False(sdk.InsertCanShow("no"));
        Assert.True(sdk.WillShow("true"));
        Assert.False(sdk.WillShow("false"));
        sdk.HasCompleted("false");

        bool rewarded = false;
        AdsManager.Instance.videoAction = () => rewarded = true;
        sdk.HasCompleted("true");
        Assert.True(rewarded);
    }

    [Fact]
    public void TheLevelPassIntervalComesFromTheServerOrStaysTheDefault()
    {
        Start(adv: 5);
        Assert.Equal(5, game.getInsertAds);
        Assert.True(game.isLastestNumer);

        Start(online: false);
        Assert.False(game.isLastestNumer);
        Assert.Contains("[Web] https://ads.example/xiaopao/getAdvNum", Log);
        Assert.Equal(GameStates.Home, game.currentStates);
    }
}
