/*
 * After 60 frames, a first start on an empty data folder shows the home screen with level 1 and
 * zero coins, logs the Android init call and the server's answers, and writes share.png.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void AFirstStartShowsTheHomeScreenAndReachesThePhoneAndTheServers()
    {
        Frames(60);

        Assert.Equal(GameStates.Home, game.currentStates);
        Assert.Equal("1", game.levelTips1.text);
        Assert.Equal("2", game.levelTips2.text);
        Assert.Equal("0", game.tipsScore.text);
        Assert.Equal("0", HomePageManager.Instance.playerCoins1.text);
        Assert.Contains("com.lali.main.Main.unityInit(currentActivity, YOUR_ANDROID_CID", Log);
        Assert.True(game.isLastestNumer);
        // The value 3 comes from the server's default adv argument in Start.
        Assert.Equal(3, game.getInsertAds);
        Assert.True(File.Exists(Path.Combine(data, "share.png")));
        Assert.Contains("没有积分墙任务等待发送", Log);
    }
}
