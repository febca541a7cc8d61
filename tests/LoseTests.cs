/*
 * Losing tests: a ball touching the UFO pauses the game and opens the revive panel with a
 * countdown. They also cover reviving through a finished ad, ending the run with no ad, a closed
 * ad, No Thanks or the countdown running out, and how the game-over panel writes reward coins.
 * Finally they check that doubling coins pays only after a finished ad, and that continuing resets
 * the run. Die and GameOverWithBonus are the two ways each test reaches these states.
 */
using UnityEngine;
using Xunit;

public class LoseTests : GameTest
{
    /// <summary>
    /// After 130 frames the first ball has rolled in, so the UFO has a ball to touch.
    /// </summary>
    void Die()
    {
        Tap();
        Frames(130);
        Trigger("UFO", "Ball");
        Frames(1);
    }

    /// <summary>
    /// Forcing GamePause with the changed flag set makes the next frames run the game-over path,
    /// with bonus and totalGold both equal to the given amount.
    /// </summary>
    void GameOverWithBonus(int bonus)
    {
        game.bonus = bonus;
        game.totalGold = bonus;
        game.currentStates = GameStates.GamePause;
        game.stateChanegd = true;
        Frames(60);
    }

    [Fact]
    public void ABallOnTheUfoPausesAndOffersARevive()
    {
        Die();

        Assert.Contains("[Phone] Vibrate", Log);
        Assert.Equal(GameStates.WaitingForRevive, game.currentStates);
        // The time scale is 0 while the revive panel waits, and the ball stops rotating.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Pool("Ball")[0].GetComponent<Ball>().isRotate);
        Assert.True(HomePageManager.Instance.extraLife.activeSelf);
        Frames(60);
        // 60 frames into the countdown it reads about 7; No Thanks appears only after 120 more
        // frames.
        Assert.InRange(ExtraLife.Instance.countNumber, 6.9f, 7.1f);
        Assert.False(game.noThanks);
        Frames(120);
        Assert.True(game.noThanks);
    }

    [Fact]
    public void AFinishedReviveAdResumesWithAShortShieldAndTheNextTouchEndsTheRun()
    {
        Die();
        // The ad must be loaded before Revive is sent, and only AD_FINISHED resumes play.
        AdLoaded();
        Send("ExtraLife", "Revive");
        AdEvent(AdsConst.AD_FINISHED);

        Assert.Equal(GameStates.GameStart, game.currentStates);
        Assert.Equal(1, Time.timeScale);
        Assert.True(game.ufo.GetComponent<Animator>().GetBool("revive"));
        Assert.False(HomePageManager.Instance.extraLife.activeSelf);
        Assert.True(Pool("Ball")[0].GetComponent<Ball>().isRotate);
        // Two frames after reviving, a touch is ignored; 240 frames later the shield is gone and a
        // touch ends the run.
        Frames(2);
        Trigger("UFO", "Ball");
        Assert.Equal(GameStates.GameStart, game.currentStates);
        Frames(240);
        Trigger("UFO", "Ball");
        Assert.Equal(GameStates.GamePause, game.currentStates);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AReviveWithNoAdOrAClosedAdEndsTheRun(bool loaded)
    {
        Die();
        if (loaded)
        {
            AdLoaded();
        }
        Send("ExtraLife", "Revive");
        if (loaded)
        {
            // A closed ad ends the run the same way as having no ad at all.
            AdEvent(AdsConst.AD_CLOSED);
        }
        Frames(30);

        Assert.Equal(GameStates.GamePause, game.currentStates);
        Assert.False(HomePageManager.Instance.extraLife.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoThanksOnceItShowsOrTheCountdownEndsTheRunWithTheNoAdPanel(bool byButton)
    {
        Die();
        // No Thanks sent before it appears does nothing; the run ends either by pressing it after
        // 150 frames or by waiting 450 frames for the countdown.
        Send("ExtraLife", "NoThanks");
        Frames(30);
        Assert.Equal(GameStates.WaitingForRevive, game.currentStates);
        Frames(byButton ? 150 : 450);
        if (byButton)
        {
            Send("ExtraLife", "NoThanks");
        }
        Frames(60);

        Assert.Equal(GameStates.GamePause, game.currentStates);
        Assert.Equal(0, HomePageManager.Instance.gameOver.transform.position.y);
        Assert.Equal("1", game.gameOver_LevelTips3.text);
        Assert.Equal("Level 1", HomePageManager.Instance.level_Text.text);
        // With no ad loaded, the no-ad tip is shown at scale 1 and the ad tip is hidden at scale
        // 0.
        Assert.Equal(1, HomePageManager.Instance.gameOver_TipsToContinue_NoAds.transform.localScale.x);
        Assert.Equal(0, HomePageManager.Instance.gameOver_TipsToContinue.transform.localScale.x);
    }

    /// <summary>
    /// The cases fix the text written for the reward coins at each size: plain below 1000, and two
    /// decimals with a K or M suffix above.
    /// </summary>
    [Theory]
    [InlineData(999, "999")]
    [InlineData(1500, "1.50K")]
    [InlineData(60000, "60.00K")]
    [InlineData(250000, "2.50M")]
    public void TheGameOverPanelWritesTheRewardCoins(int bonus, string text)
    {
        // Marking the ad as loaded makes the game-over panel show the tip that offers an ad.
        AndroidJavaObject.answers["isLoaded"] = "1";
        GameOverWithBonus(bonus);

        Assert.Equal(text, HomePageManager.Instance.gameOver_RewardCoin.text);
        Assert.Equal("1", game.gameOver_LevelTips1.text);
        Assert.Equal(1, HomePageManager.Instance.gameOver_TipsToContinue.transform.localScale.x);
    }

    [Theory]
    [InlineData(true, 7)]
    [InlineData(false, 0)]
    public void DoublingTheCoinsPaysTheRunAgainOnlyAfterAFinishedAd(bool loaded, int coins)
    {
        // A finished ad pays the 7 run coins again, and no ad pays nothing; both cases go home and
        // close the panel. The server gets a DoubleCoins report each time but DoubleCoinsSucceed
        // only after the ad.
        GameOverWithBonus(7);
        if (loaded)
        {
            AdLoaded();
        }
        Send("SDKManager", "DoubleDeathCoins");
        if (loaded)
        {
            AdEvent(AdsConst.AD_FINISHED);
        }
        Frames(30);

        Assert.Equal(coins, GameData.Instance.Coins);
        Assert.Equal(GameStates.Home, game.currentStates);
        Assert.Equal(-12, HomePageManager.Instance.gameOver.transform.position.y);
        Assert.Contains(server.received, r => r.Contains("gameId=comexampleufoballs_Android&event=DoubleCoins "));
        Assert.Equal(loaded, server.received.Exists(r => r.Contains("event=DoubleCoinsSucceed")));
    }

    [Fact]
    public void ContinueGoesHomeWithTheRunResetAndATapPlaysTheLevelAgain()
    {
        Die();
        GameData.Instance.Score = 10;
        game.bonus = 5;
        // Continuing by hand sends the game home, restores the time scale, zeroes the bonus and
        // score text, and keeps level 1 with the pool emptied.
        Send("GameOver", "GameOverByHand");
        Frames(30);

        Assert.Equal(GameStates.Home, game.currentStates);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, game.bonus);
        Assert.Equal("0", game.tipsScore.text);
        Assert.Equal(1, GameData.Instance.GameLevel);
        Assert.Empty(Pool("Ball"));
        Tap();
        Frames(1);
        Assert.Equal(GameStates.GameStart, game.currentStates);
        Assert.Single(Pool("Ball"));
    }
}
