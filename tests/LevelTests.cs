/*
 * Level tests: planning on a tap, balls rolling in, hits that split balls and burst them into
 * coins, coin pickup and drag, winning a level, and the tables behind ball counts, level scores
 * and coin values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void ATapPlansTheLevelAndTheFirstBallRollsInAndFalls()
    {
        // The tap only moves to WaitingStart; the game reaches GameStart two frames later.
        Send("HomePageManager", "TapToPlay");
        Assert.Equal(GameStates.WaitingStart, game.currentStates);
        Frames(2);

        Assert.Equal(GameStates.GameStart, game.currentStates);
        Assert.Contains("当前关卡小球的数量：7", Log);
        Ball ball = Assert.Single(Pool("Ball")).GetComponent<Ball>();
        Assert.False(ball.isRotate);
        // After 125 frames the first ball has rolled in, is rotating and has become a dynamic
        // body.
        Frames(125);
        Assert.True(ball.isRotate);
        Assert.Equal(RigidbodyType2D.Dynamic, ball.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void BallsRollInAtThePaceOfTheScoreAndHoldWhileFourAreAlive()
    {
        Tap();
        // 310 frames bring a second ball; 1200 more bring only four, because rolling in holds
        // while four are alive.
        Frames(310);
        Assert.Equal(2, Pool("Ball").Length);
        Frames(1200);
        Assert.Equal(4, Pool("Ball").Length);

        // A higher score speeds things up: five balls after 220 frames, seven after 420 more, and
        // then generation stops.
        game.playerScore = 50;
        Frames(220);
        Assert.Equal(5, Pool("Ball").Length);
        Frames(420);
        Assert.Equal(7, Pool("Ball").Length);
        Assert.True(game.stopGenerateBall);
    }

    [Fact]
    public void ShotsCountAndABallWithNoHitsLeftSplitsThenBurstsIntoCoins()
    {
        Tap();
        Frames(1);
        // One hit raises the score to 1 and fills the bar by 1 / processValue.
        Trigger("Ball", "Bullet");
        Assert.Equal("1", game.tipsScore.text);
        Assert.Equal(1 / game.processValue, game.process.fillAmount);
        Assert.Single(Pool("Ball"));

        // The second hit splits the ball into two level-1 balls of value 1 and shakes the plane.
        Trigger("Ball", "Bullet");
        Frames(1);
        Assert.Equal(new[] { "1:1", "1:1" }, Pool("Ball").Select(go => go.GetComponent<Ball>()).Select(b => b.level + ":" + b.value));
        Assert.True(Plane.Instance.isShake);

        // The third hit bursts one of them into a value-1 coin, leaving targetValue at 19; 60
        // frames later the plane is back at y -4.5.
        Trigger("Ball", "Bullet");
        Frames(1);
        Assert.Single(Pool("Ball"));
        Assert.Equal(1, Assert.Single(Pool("Gold")).GetComponent<Gold>().value);
        Assert.Equal(19, game.targetValue);
        Frames(60);
        Assert.False(Plane.Instance.isShake);
        Assert.Equal(-4.5f, Plane.Instance.transform.position.y);
    }

    [Fact]
    public void ACoinOnTheUfoPaysWithTheIncomeBonusAndFliesAway()
    {
        // With an income bonus of 50, the value-1 coin pays 2 coins, while the floating text shows
        // "$1".
        GameData.Instance.CoinsIncome = 50;
        Tap();
        Frames(1);
        for (int i = 0; i < 3; i++)
        {
            Trigger("Ball", "Bullet");
        }
        Frames(1);

        Trigger("Gold", "UFO");
        Assert.Equal(2, GameData.Instance.Coins);
        Assert.Equal(2, game.bonus);
        Assert.Equal("2", HomePageManager.Instance.playerCoins.text);
        Assert.Contains(Engine.Scene(), go => go.GetComponent<UnityEngine.UI.Text>()?.text == "$1");
        // The same coin cannot be collected twice.
        Assert.False(Trigger("Gold", "UFO"));
        Frames(60);
        Assert.Empty(Pool("Gold"));
    }

    [Fact]
    public void ACoinOnTheGroundSlowsDownOnlyWhenItIsNotRisingFast()
    {
        Tap();
        Frames(1);
        for (int i = 0; i < 3; i++)
        {
            Trigger("Ball", "Bullet");
        }
        Frames(1);
        Rigidbody2D coin = Pool("Gold")[0].GetComponent<Rigidbody2D>();

        // Just after the burst the coin moves fast enough that ground contact keeps drag at 0;
        // once its velocity is zeroed, the same contact sets drag to 1.
        Scene.Contact(false, "Gold", "Plane");
        Frames(1);
        Assert.Equal(0, coin.drag);
        coin.velocity = new Vector2(0, 0);
        Scene.Contact(false, "Gold", "Plane");
        Frames(1);
        Assert.Equal(1, coin.drag);
    }

    [Fact]
    public void ClearingEveryBallWinsAndTheNextLevelFollows()
    {
        // The server is started with an adv setting of 1 before the level is played through.
        Start(adv: 1);
        PlayToWin();

        // After the win, DifficultyBase is 60 (to 3 places) and the score is 59; 120 frames later
        // the game is at home on level 2.
        Assert.Equal(60, GameData.Instance.DifficultyBase, 3);
        Assert.Equal(59, GameData.Instance.Score);
        Assert.Equal("Level 1 Cleared!", HomePageManager.Instance.gameWin_LevelCleared.text);
        Frames(120);
        Assert.Contains("通过关卡播放广告 但是广告没有缓冲好 直接下一关", Log);
        Assert.Equal(GameStates.Home, game.currentStates);
        Assert.Equal(2, GameData.Instance.GameLevel);
        Assert.Equal("2", game.levelTips1.text);

        Tap();
        // Level 2 plans a score of 69.
        Assert.Equal(69, game.currentLevelScroe);
    }

    /// <summary>
    /// Each case sits on a step edge: level 10 gives 20 balls and level 11 gives 30, then 31, 61,
    /// 101, 151 and 211 each add ten.
    /// </summary>
    [Theory]
    [InlineData(10, 20)]
    [InlineData(11, 30)]
    [InlineData(31, 40)]
    [InlineData(61, 50)]
    [InlineData(101, 60)]
    [InlineData(151, 70)]
    [InlineData(211, 80)]
    public void TheBallCountFollowsTheLevel(int level, int count)
    {
        GameData.Instance.GameLevel = level;
        Tap();
        Assert.Equal(count, game.targetValue);
    }

    /// <summary>
    /// The expected value is the table score minus twice the level: level 10 with power 100 gives
    /// 160 - 20 = 140.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 61)]
    [InlineData(10, 100, 160)]
    [InlineData(39, 100, 200)]
    public void TheLevelScoreTakesTheLargerFormula(int level, int power, float score)
    {
        GameData.Instance.GameLevel = level;
        GameData.Instance.UpgradeLevel_FirePower = power;
        Tap();
        Assert.Equal(score - level * 2, game.currentLevelScroe);
    }

    [Theory]
    [InlineData(1, 50)]
    [InlineData(2, 60)]
    public void ThePlannedBallValuesAddUpToTheLevelScore(int level, float difficulty)
    {
        GameData.Instance.GameLevel = level;
        GameData.Instance.DifficultyBase = difficulty;
        Tap();
        // The planned ball values must fill the bar exactly, with no ball planned at zero or
        // below.
        Assert.Equal(game.currentLevelScroe, game.processValue);
        Assert.All(game.BallsLevelScore, value => Assert.True(value > 0));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(30)]
    public void TheCoinValuesAddUpToTheLevelsCoins(int level)
    {
        GameData.Instance.GameLevel = level;
        Tap();
        // The coin values planned for the level add up to GetCoinsCount for that level.
        Assert.Equal(game.GetCoinsCount(level), game.CoinsLevelScore.Sum());
    }

    /// <summary>
    /// The burst value is split greedily into the largest coins: 17 gives 10, 5, 2 and 650 gives
    /// 300, 300, 50.
    /// </summary>
    [Theory]
    [InlineData(300, new[] { 300 })]
    [InlineData(17, new[] { 10, 5, 2 })]
    [InlineData(650, new[] { 300, 300, 50 })]
    public void ABurstPaysInTheLargestCoins(int value, int[] coins)
    {
        Tap();
        Frames(1);
        // The first coin slot is overwritten before the three hits, so the first burst pays this
        // value.
        game.CoinsLevelScore[0] = value;
        for (int i = 0; i < 3; i++)
        {
            Trigger("Ball", "Bullet");
        }
        Frames(1);
        Assert.Equal(coins, Pool("Gold").Select(go => go.GetComponent<Gold>().value));
    }
}
