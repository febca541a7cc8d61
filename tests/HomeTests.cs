/*
 * Home-screen tests: offline income worked out from the saved LoginTime, the map-unlock and
 * car-purchase panels with and without an ad, and saved data being read back when the game starts
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    [Fact]
    public void OfflineIncomeIsTheWholeMinutesAwayAtStartOrAfterAFailedAdAndIsCollectedOnceWithNoAd()
    {
        // LoginTime is stored as ticks 10.5 minutes back, and the income counts whole minutes
        // only: 10.
        PlayerPrefs.SetString("LoginTime", DateTime.Now.AddMinutes(-10.5).Ticks.ToString());
        Start();
        Assert.Equal(10, game.OfflineCoins);

        // With the argument "2" the 10 offline coins pay 20, and the pending income drops to 0.
        Send("HomePageManager", "Offline_Collect_Double", "2");
        Assert.Equal(20, GameData.Instance.Coins);
        Assert.Equal("20", HomePageManager.Instance.playerCoins1.text);
        Assert.Equal(0, game.OfflineCoins);

        game.OfflineCoins = 5;
        // No ad is loaded here, yet the 5 pending coins are still paid: 20 + 5 = 25.
        Send("SDKManager", "Offline_Income_Ads");
        Assert.Equal(25, GameData.Instance.Coins);

        PlayerPrefs.SetString("LoginTime", DateTime.Now.AddMinutes(-3.5).Ticks.ToString());
        // With no ad loaded, the reward call recomputes the income from the new LoginTime: 3.5
        // minutes gives 3.
        SDKManager.Instance.PlayRewardVideo(null);
        Assert.Equal(3, game.OfflineCoins);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UnlockingAMapClosesItsPanelAfterTheAdOrWithoutOne(bool loaded)
    {
        // The panel is put at y 0 so its slide to y -12 can be seen.
        HomePageManager.Instance.change_bg.transform.position = new Vector3(0, 0, 0);
        if (loaded)
        {
            AdLoaded();
        }
        Send("SDKManager", "Unlock_Maps_Ads");
        if (loaded)
        {
            // While the ad is still playing the panel stays at y 0; it only closes after
            // AD_FINISHED.
            Frames(30);
            Assert.Equal(0, HomePageManager.Instance.change_bg.transform.position.y);
            AdEvent(AdsConst.AD_FINISHED);
        }
        Frames(30);
        Assert.Equal(-12, HomePageManager.Instance.change_bg.transform.position.y);
    }

    [Fact]
    public void BuyingACarSelectsItAndTheNextStartReadsTheSavedData()
    {
        HomePageManager.Instance.skins.transform.position = new Vector3(0, 0, 0);
        game.carIndex = 2;
        Send("SDKManager", "BuyCars_Ads");
        Frames(30);
        Assert.Equal(2, PlayerPrefs.GetInt("Car"));
        Assert.Equal(2, GameData.Instance.BuyCar);
        Assert.Equal("Textures/Cars/2", game.ufo.GetComponent<Image>().sprite.name);
        Assert.Equal(-12, HomePageManager.Instance.skins.transform.position.y);

        // These values are changed in memory and then read back by Start from the same data
        // folder.
        GameData.Instance.Coins = 42;
        GameData.Instance.GameLevel = 3;
        GameData.Instance.Score = 77;
        Start();
        Assert.Equal("42", HomePageManager.Instance.playerCoins.text);
        Assert.Equal("3", game.levelTips1.text);
        Assert.Equal("77", game.tipsScore.text);
        Assert.Equal("Textures/Cars/2", game.ufo.GetComponent<Image>().sprite.name);
    }
}
