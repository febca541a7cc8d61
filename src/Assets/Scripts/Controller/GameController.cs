/*
 * Runs a level of a ball-splitting game as a singleton. On entering WaitingStart it plans the ball
 * sizes (BallsLoop), their values (BallsLevelScore) and the coin value each smallest ball drops
 * (CoinsLevelScore). In GameStart it spawns those balls in plan order on a timer that shortens as
 * playerScore nears the target. Hits arrive through SplitBalls, which halves a ball's value into
 * two smaller balls or turns a level-1 ball into coins. Branches other than GameStart run once per
 * change, so whoever sets currentStates must also set stateChanegd. A ResetData method must run
 * before the next WaitingStart, since the plan lists are only appended to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start onward; a second instance would
    /// replace the first.
    /// </summary>
    public static GameController Instance;

    public UFOController ufo;

    /// <summary>
    /// Four spawn lanes: Update picks an index with Random.Range(0, 4), so this list needs at least
    /// four entries; lanes 0 and 1 give the ball direction -1, the others 1.
    /// </summary>
    public List<Transform> ballStartPosition = new List<Transform>();
    /// <summary>
    /// Read at the same index as ballStartPosition: a new ball slides along x to this lane's x.
    /// </summary>
    public List<Transform> ballEndPosition = new List<Transform>();

    /// <summary>
    /// Parent of every spawned ball and coin; the clear, pause and resume methods find it again by
    /// the BallPool tag and walk its children.
    /// </summary>
    public GameObject ballPool;

    public Text levelTips1;
    public Text levelTips2;
    public Text tipsScore;

    public Text gameOver_LevelTips1;
    public Text gameOver_LevelTips2;
    public Text gameOver_LevelTips3;
    public Text gameOver_LevelTips4;

    public Text TestBug;

    public Image process;
    public Scrollbar process_Handle;

    /// <summary>
    /// Filled in Start in level order, so ballPrefabs[level - 1] is the prefab for a ball of that
    /// level (1 to 4).
    /// </summary>
    List<GameObject> ballPrefabs = new List<GameObject>();
    /// <summary>
    /// Level of each ball in spawn order; index 0 is the level-2 ball added first in Update, and it
    /// keeps that value after DisruptOrder.
    /// </summary>
    List<int> BallsLoop = new List<int>();
    /// <summary>
    /// Value of each ball, parallel to BallsLoop; a ball's weight toward processValue is its value
    /// times its level.
    /// </summary>
    public List<int> BallsLevelScore = new List<int>();
    /// <summary>
    /// Coin value dropped by each level-1 ball in destruction order, read at coinsIndex; sorted
    /// ascending, so the smaller values are used first.
    /// </summary>
    public List<int> CoinsLevelScore = new List<int>();

    public Transform goldEnd_Pos;

    /// <summary>
    /// Read every frame by Update; a change to any state other than GameStart also needs
    /// stateChanegd set to take effect.
    /// </summary>
    public GameStates currentStates;

    /// <summary>
    /// Target score for the level: set by CalculateScore, then lowered by level * 2 before being
    /// split among the balls; the spawn phases compare playerScore with this lowered value.
    /// </summary>
    public float currentLevelScroe = 0;
    /// <summary>
    /// Sum of value × level over the planned balls, built with +=, so only the ResetData methods
    /// bring it back to 0.
    /// </summary>
    public float processValue;

    public int currentChooseCar;
    public int currentChooseSkin;

    /// <summary>
    /// Set by callers together with currentStates and cleared by the matching Update branch, so
    /// each of those branches runs once per change.
    /// </summary>
    public bool stateChanegd = false;

    /// <summary>
    /// Seconds toward the next spawn; it only advances while isCount is true.
    /// </summary>
    private float timer;

    private int multiple;

    /// <summary>
    /// Guards the planning branch; cleared by the ResetData methods so the next WaitingStart plans
    /// again.
    /// </summary>
    public bool firstInit = false;
    public bool isFirstClick = false;

    public int defaultInsertAds;
    public int getInsertAds;
    public bool isLastestNumer;

    /// <summary>
    /// Points earned this level; divided by currentLevelScroe to choose the spawn phase and added
    /// to the saved Score on a win.
    /// </summary>
    public float playerScore;

    /// <summary>
    /// Balls on screen: +1 per spawn, +2 per split, -1 for each ball split or destroyed; it caps
    /// spawning in the first three phases.
    /// </summary>
    public int aliveBalls;

    bool isFirstBall;

    /// <summary>
    /// Position in BallsLoop and BallsLevelScore of the next ball to spawn; GenerateBalls advances
    /// it.
    /// </summary>
    private int index;
    /// <summary>
    /// Position in CoinsLevelScore of the next coin value; each GenerateGolds call that spawns
    /// coins moves it forward by one in net.
    /// </summary>
    private int coinsIndex;
    /// <summary>
    /// Set once index reaches the end of the plan; GameStart then does nothing more until a reset.
    /// </summary>
    public bool stopGenerateBall;

    /// <summary>
    /// When false the spawn timer is frozen; the phase logic turns it off while too many balls are
    /// alive.
    /// </summary>
    public bool isCount = true;

    public bool moneyChanged;

    public bool isPause;

    public bool isWin;


    public int OfflineCoins;

    public float gamePauseTime;

    public bool isGameOver;

    /// <summary>
    /// Scale for split and coin launch impulses: a split child gets (±0.5, 1) × 3 = (±1.5, 3).
    /// </summary>
    private float impulsePower = 3f;

    /// <summary>
    /// Shown on the game-over screen with K formatting; zeroed only by GameOver_ResetData.
    /// </summary>
    public int bonus;

    public bool isDeadedAgain;

    public bool noThanks;

    public bool isGameOverClick;

    public bool isCarLocked = true;

    public int carIndex;

    public bool isCarChanged;

    public Vector3 shakedpos;

    public Action<int> OnPageChanged;

    /// <summary>
    /// Starts at the level's ball count when the level is planned and drops by one for each level-1
    /// ball destroyed; -1 before any level is planned.
    /// </summary>
    public int targetValue = -1;

    public bool openCar;
    public bool openSkins;

    /// <summary>
    /// Parent for explosion effects, found by tag in Start.
    /// </summary>
    private GameObject effect_Parent;

    public bool noVibrate;

    /// <summary>
    /// Doubled in the pause branch when a rewarded ad is ready; zeroed only by GameOver_ResetData.
    /// </summary>
    public float totalGold;

    public bool hasAdsWhenGameOver;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        currentStates = GameStates.Home;
        // Found by tag here, replacing any value assigned in the Inspector.
        ballPool = GameObject.FindGameObjectWithTag("BallPool");
        // Order matters: the prefab index is the ball level minus one.
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel1"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel2"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel3"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel4"));
        effect_Parent = GameObject.FindGameObjectWithTag("Explode_Effect");

        playerScore = 0;

        // Labels show the current level and the one after it.
        levelTips1.text = GameData.Instance.GameLevel.ToString();
        levelTips2.text = (GameData.Instance.GameLevel + 1).ToString();

        tipsScore.text = GameData.Instance.Score.ToString();

        process.fillAmount = 0.0f;
        process_Handle.value = 0.0f;

        targetValue = -1;
    }

    void Update()
    {
        // Plans the level once: stateChanegd must be set and firstInit clear, and firstInit then
        // stays true until a ResetData call.
        if(currentStates == GameStates.WaitingStart && stateChanegd)
        {
            if(firstInit)
                return;
            firstInit = true;
            stateChanegd = false;

            int level = GameData.Instance.GameLevel;
            // GetBallsList charges each ball its number of level-1 descendants (1, 2, 4 or 8), so
            // this count is the number of smallest balls the level yields when the score does not
            // run out first; at level 5 it is 20.
            int ballsCount = LevelBallsCount(level);

            targetValue = ballsCount;

            currentLevelScroe = CalculateScore(level);
            Debug.Log("当前关卡游戏过关分数:" + currentLevelScroe);

            int remainingCount = ballsCount - 2;

            // The first ball is always level 2, and its share of the score (level * 2) is taken
            // out before the rest is divided.
            BallsLoop.Add(2);
            currentLevelScroe -= level * 2;
            Debug.Log("当前分数需要分配小球数量以及分配分数：" + remainingCount + " " + currentLevelScroe);
            GetBallsList(remainingCount, (int)currentLevelScroe);
            // Shuffles everything after index 0, so the opening ball stays level 2.
            DisruptOrder(BallsLoop);
            Debug.Log("当前关卡小球的数量：" + BallsLoop.Count);
            string levelsLog = "当前关卡小球的级别为:";
            for (int i = 0; i < BallsLoop.Count; i++)
            {
                levelsLog += " " + BallsLoop[i];
            }
            Debug.Log(levelsLog);
            // distribute ball scores;
            DistributionScores(level, BallsLevelScore, BallsLoop, currentLevelScroe);

            string scoresLog = "当前关卡小球的分数:";
            for (int i = 0; i < BallsLevelScore.Count; i++)
            {
                scoresLog += " " + BallsLevelScore[i];
                // Uses value × level, the same weighting GetBallsList and DistributionScores use
                // for their costs.
                processValue += BallsLevelScore[i] * BallsLoop[i];
            }
            Debug.Log(scoresLog);
            Debug.Log("ProcessValue:" + processValue);

            // Total coins for the level, 20 at level 1 and 22 at level 2, shared out as one value
            // per smallest ball.
            float coinsCount = GetCoinsCount(level);
            Debug.Log("当前关卡应该给予的金币奖励数量:" + coinsCount);

            GetCoinsLevelScore((int)coinsCount, ballsCount);

            string coinsLog = "当前关卡金币数值:";

            for (int i = 0; i < CoinsLevelScore.Count; i++)
            {
                coinsLog += " " + CoinsLevelScore[i];

            }
            Debug.Log(coinsLog);

            // The UFO is initialised only once the plan exists, and the state moves to GameStart
            // in the same frame.
            ufo.Init();
            currentStates = GameStates.GameStart;
        }
        else if (currentStates == GameStates.GameStart)
        {
            // After the last planned ball is spawned, GameStart does nothing more here.
            if (stopGenerateBall)
                return;

            // The first ball spawns at once in a random lane; the rest wait for the timer.
            if (!isFirstBall)
            {
                isFirstBall = true;
                Debug.Log("生成首个球!");
                index = 0;
                GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);

                Debug.Log("当前是否可以计时：" + isCount + " 当前时间:" + timer + " 当前百分比:" + playerScore / currentLevelScroe);
            }

            if (isCount)
                timer += Time.deltaTime;

            // Phase by progress ratio: up to 25% spawns every 5 s while at most 3 balls are alive,
            // up to 50% every 4.5 s with at most 4, up to 75% every 4 s with at most 5, and beyond
            // that every 3.5 s with no cap. Above a cap the timer pauses rather than resets, so
            // spawning picks up where it stopped once balls are cleared. For example, playerScore
            // 30 of 100 is 0.3, the second phase.
            if ((playerScore / currentLevelScroe) <= 0.25f)
            {
                if (aliveBalls > 3)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }

                if (timer >= 5f)
                {
                    timer = 0;
                    Debug.Log("一级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }

            }
            else if ((playerScore / currentLevelScroe) > 0.25f && (playerScore / currentLevelScroe) <= 0.5f)
            {
                if (aliveBalls > 4)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }

                if (timer >= 4.5f)
                {
                    timer = 0;
                    Debug.Log("二级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }
            else if ((playerScore / currentLevelScroe) > 0.5f && (playerScore / currentLevelScroe) <= 0.75f)
            {
                if (aliveBalls > 5)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }
                if (timer >= 4f)
                {
                    timer = 0;
                    Debug.Log("三级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }
            else if ((playerScore / currentLevelScroe) > 0.75f)
            {
                isCount = true;

                if (timer >= 3.5f)
                {
                    timer = 0;
                    Debug.Log("四级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }

            // Checked after this frame's spawn, so the next frame stops before BallsLoop[index]
            // would read past the end.
            if (index == BallsLevelScore.Count)
            {
                stopGenerateBall = true;
                Debug.Log("停止生成小球！");
            }
        }
        else if (currentStates == GameStates.GamePause && stateChanegd)
        {
            // Pause branch: freezes scaled time and the UFO, then asks the Android side through
            // JNI whether a rewarded ad is loaded (1 means yes) to choose between the two
            // game-over layouts.
            Time.timeScale = 0;
            stateChanegd = false;
            isCount = false;
            ufo.enabled = false;
            HomePageManager.Instance.level_Text.text = "Level " + GameData.Instance.GameLevel;

            AndroidJavaClass type = new AndroidJavaClass("com.zenvitia.main.Main");

            AndroidJavaObject javaInstance = type.CallStatic<AndroidJavaObject>("getInstance");

            int abletouse = javaInstance.Call<int>("isLoaded", SDKArgsEventHandle.Instance.rewardLoadedAd);

            Debug.Log(GetType() + " 判断广告是否可以播放 isloaded " + abletouse);
            if (abletouse == 1)
            {

                hasAdsWhenGameOver = true;

                gameOver_LevelTips1.text = GameData.Instance.GameLevel.ToString();
                gameOver_LevelTips2.text = (GameData.Instance.GameLevel + 1).ToString();

                // The gold total is doubled only in the layout with an ad.
                totalGold *= 2;

                // Bonus label: below 1000 it is shown as is; from 1000 it is divided by 1000 with
                // two decimals and a K, so 2500 shows 2.50K.
                if (bonus < 1000)
                {
                    HomePageManager.Instance.gameOver_RewardCoin.text = bonus.ToString();
                }
                else if (bonus >= 1000 && bonus < 100000)
                {
                    HomePageManager.Instance.gameOver_RewardCoin.text = (bonus / 1000f).ToString("f2") + "K";
                }
                else if (bonus >= 100000)
                {
                    HomePageManager.Instance.gameOver_RewardCoin.text = (bonus / 100000f).ToString("f2") + "M";
                }

                // DOScale to 0 over 0 seconds hides the tip at once, before GameOverAction starts.
                HomePageManager.Instance.gameOver_TipsToContinue.transform.DOScale(0f, 0f);

            }
            else
            {
                gameOver_LevelTips3.text = GameData.Instance.GameLevel.ToString();
                gameOver_LevelTips4.text = (GameData.Instance.GameLevel + 1).ToString();

                HomePageManager.Instance.gameOver_TipsToContinue_NoAds.transform.DOScale(0f, 0f);
            }
            // The coroutine receives the same ad result that chose the layout.
            StartCoroutine(HomePageManager.Instance.GameOverAction(abletouse));
        }
        else if (currentStates == GameStates.WaitingForRevive && stateChanegd)
        {
            // Revive offer: timeScale is 0, so every tween here uses SetUpdate(true) to run on
            // unscaled time; the panel fades in and its info drops from y 12.7 to 0 over 0.8 s.
            Time.timeScale = 0;
            ufo.enabled = false;
            stateChanegd = false;
            // Set to transparent before activation, so the fade-in starts from zero.
            HomePageManager.Instance.extraLife.GetComponent<Image>().DOFade(0f, 0f).SetUpdate(true);

            HomePageManager.Instance.extraLife_Info.transform.position = new Vector3(HomePageManager.Instance.extraLife_Info.transform.position.x, 12.7f, HomePageManager.Instance.extraLife_Info.transform.position.z);
            HomePageManager.Instance.noThanks.transform.DOScale(0f, 0f).SetUpdate(true);

            HomePageManager.Instance.extraLife.SetActive(true);
            ExtraLife.Instance.isStart = false;
            HomePageManager.Instance.extraLife.GetComponent<Image>().DOFade(1, 0.8f).SetUpdate(true);
            HomePageManager.Instance.extraLife_Info.transform.DOMoveY(0, 0.8f).SetUpdate(true);
            StartCoroutine(internalTime());
        }
        else if (currentStates == GameStates.GameWin && stateChanegd)
        {
            Debug.Log("GameWin");
            // Raises DifficultyBase by 20% for the next level, which feeds the first formula in
            // CalculateScore.
            GameData.Instance.DifficultyBase *= 1.2f;

            stateChanegd = false;
            // The level's points are added to the saved score; playerScore itself is zeroed by the
            // ResetData methods.
            GameData.Instance.Score += (int)playerScore;
            HomePageManager.Instance.gameWin_LevelCleared.text = "Level " + GameData.Instance.GameLevel + " Cleared!";

            HomePageManager.Instance.gameWin_TipsToContinue.transform.DOScale(0f, 0f);

            StartCoroutine(HomePageManager.Instance.WinTweenAction());
        }

    }

    /// <summary>
    /// Waits 2.5 s of real time, since timeScale is 0 during the revive offer and scaled waits
    /// would not finish. It then pops the no-thanks button to 1.2× and back, and sets noThanks only
    /// when the first 0.4 s tween completes.
    /// </summary>
    IEnumerator internalTime()
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 2.5f)
        {
            yield return null;
        }

        HomePageManager.Instance.noThanks.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.4f).SetUpdate(true).OnComplete(() =>
        {
            HomePageManager.Instance.noThanks.transform.DOScale(new Vector3(1, 1, 1f), 0.2f).SetUpdate(true);
            noThanks = true;
            return;
        });
    }

    /// <summary>
    /// Spawns a ball in lane startPos and advances index; the caller passes BallsLoop[index] and
    /// BallsLevelScore[index] read before the increment. The ball slides linearly to its lane's end
    /// x over 2 s, then RotateSelf starts its motion, right for lanes 0 and 1 and left for lanes 2
    /// and 3.
    /// </summary>
    void GenerateBalls(int startPos, int ballsLevel, int value)
    {
        index++;

        aliveBalls++;

        GameObject go = Instantiate(ballPrefabs[ballsLevel - 1], ballStartPosition[startPos].position, Quaternion.identity, ballPool.transform);

        go.GetComponent<Ball>().level = ballsLevel;
        go.GetComponent<Ball>().value = value;

        if (startPos == 0 || startPos == 1)
        {
            go.GetComponent<Ball>().ballDirection = -1;
        }
        else
        {
            go.GetComponent<Ball>().ballDirection = 1;
        }

        if (startPos == 0 || startPos == 1)
        {
            Debug.Log("Power Right");
            go.transform.DOMoveX(ballEndPosition[startPos].position.x, 2).SetEase(Ease.Linear).OnComplete(() =>
            {
                go.GetComponent<Ball>().RotateSelf(Vector2.right);
                return;
            });
        }
        else
        {
            Debug.Log("Power Left");
            go.transform.DOMoveX(ballEndPosition[startPos].position.x, 2).SetEase(Ease.Linear).OnComplete(() =>
            {
                go.GetComponent<Ball>().RotateSelf(Vector2.left);
                return;
            });
        }


    }

    /// <summary>
    /// Handles a hit ball. A level-1 ball counts down targetValue, drops the coin value at
    /// coinsIndex and is destroyed. A larger ball becomes two balls one level smaller whose values
    /// add up to its own. Either way the plane shakes.
    /// </summary>
    public void SplitBalls(GameObject go)
    {
        Ball ball = go.GetComponent<Ball>();
        // Loaded by the level before it is decremented, so a level-3 ball plays the level-3
        // effect.
        GameObject effect = Instantiate(Resources.Load<GameObject>("Effect/Explode_Effect_" + ball.level), ball.transform.position, Quaternion.identity, effect_Parent.transform);
        effect.SetActive(false);
        if (ball.level == 1)
        {
            aliveBalls--;
            targetValue--;
            ball.level--;
            effect.SetActive(true);
            GenerateGolds(go, CoinsLevelScore[coinsIndex]);
            Destroy(go);
        }
        else
        {
            ball.level--;
            int value = ball.value;
            int leftNumber = 0;
            int rightNumber = 0;

            // The left child takes the extra unit of an odd value: 7 gives 4 and 3, while 6 gives
            // 3 and 3.
            if (value % 2 == 1)
            {
                leftNumber = value / 2 + 1;
                rightNumber = value / 2;
                Debug.Log("leftNumber:" + leftNumber + " rightNumber:" + rightNumber);
            }
            else
            {
                leftNumber = value / 2;
                rightNumber = value / 2;
                Debug.Log("leftNumber:" + leftNumber + " rightNumber:" + rightNumber);
            }
            GenerateSplitBalls(go, ball.level, leftNumber, rightNumber);
            Destroy(go);

            effect.SetActive(true);
            aliveBalls--;
        }

        // Every hit shakes the plane at strength 5.
        Plane.Instance.currentShakeAmount = 5f;
        Plane.Instance.isShake = true;
    }

    /// <summary>
    /// Both children start at the parent's position as dynamic bodies. ball1 (direction 1, left
    /// share) is pushed up-left and ball2 (direction -1, right share) up-right, with impulses of
    /// (-1.5, 3) and (1.5, 3).
    /// </summary>
    void GenerateSplitBalls(GameObject parent, int level, int leftScore, int rightScore)
    {
        aliveBalls += 2;

        GameObject go1 = Instantiate(ballPrefabs[level - 1], parent.transform.position, Quaternion.identity, ballPool.transform);
        GameObject go2 = Instantiate(ballPrefabs[level - 1], parent.transform.position, Quaternion.identity, ballPool.transform);

        Ball ball1 = go1.GetComponent<Ball>();
        ball1.level = level;
        ball1.ballDirection = 1;
        ball1.value = leftScore;

        Ball ball2 = go2.GetComponent<Ball>();
        ball2.level = level;
        ball2.ballDirection = -1;
        ball2.value = rightScore;

        go1.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        ball1.isRotate = true;
        go1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.5f, 1f) * impulsePower, ForceMode2D.Impulse);

        go2.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        ball2.isRotate = true;
        go2.GetComponent<Rigidbody2D>().AddForce(new Vector2(0.5f, 1f) * impulsePower, ForceMode2D.Impulse);


    }

    /// <summary>
    /// Turns a coin value into coin objects. If the value equals a denomination, one coin is
    /// spawned. Otherwise the scan leaves index at the largest denomination not above it (or at 300
    /// when the value is above 300), and a greedy loop breaks the value down. For 17, 50 is the
    /// first denomination that is too big, so index starts at 10 and the coins are 10, 5 and 2. A
    /// value of 0 spawns nothing.
    /// </summary>
    void GenerateGolds(GameObject parent, int goldCount)
    {
        int[] coins = new int[] { 1, 2, 5, 10, 50, 100, 150, 200, 250, 300 };
        int index = 0;
        bool indexFound = false;
        Debug.Log("生成金币value:" + goldCount);
        GameObject go = Resources.Load<GameObject>("Prefabs/Gold");
        for (int j = 0; j < coins.Length; j++)
        {
            if (coins[j] == goldCount)
            {
                // The sprite is set on the loaded prefab asset before each Instantiate, so every
                // copy takes the sprite chosen for its value.
                go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Golds/coin_" + j);

                InstantiateGolds(go, parent, goldCount);
                goldCount -= coins[j];

                break;
            }
            else
            {
                if ((goldCount - coins[j]) < 0 && !indexFound)
                {
                    index = j - 1;
                    indexFound = true;
                }
                else if ((goldCount - 300) > 0)
                {
                    index = coins.Length - 1;
                }
            }
        }
        Debug.Log("金币剩余:" + goldCount);

        if (goldCount <= 0)
            return;

        List<int> coinList = new List<int>();

        Debug.Log("当前index" + index);

        while (true)
        {
            // Steps down to a smaller denomination whenever the current one would overshoot, and
            // stops once the remainder is exactly 0; 1 is a denomination, so any positive
            // remainder reaches 0.
            if ((goldCount - coins[index]) < 0)
            {
                index--;
            }
            else if ((goldCount - coins[index]) >= 0)
            {
                coinList.Add(coins[index]);

                goldCount -= coins[index];
                if (goldCount == 0)
                    break;
            }
        }
        Debug.Log("得到生成金币的数量：" + coinList.Count);

        for (int i = 0; i < coinList.Count; i++)
        {
            Debug.Log("得到生成金币的值:" + coinList[i]);
        }
        for (int i = 0; i < coinList.Count; i++)
        {
            int coinIndex = ToCoinIndex(coinList[i]);
            Debug.Log("index:" + coinIndex);
            go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Golds/coin_" + coinIndex);
            InstantiateGolds(go, parent, coinList[i]);
            // InstantiateGolds advances coinsIndex once per coin. Stepping it back for all but the
            // last coin leaves a net advance of one per call, so a level-1 ball uses one
            // CoinsLevelScore entry however many coins it spills.
            if (i != coinList.Count - 1)
            {
                this.coinsIndex--;
            }
        }

        coinList.Clear();
    }

    /// <summary>
    /// Maps a denomination to its position in the coin array, which is also the suffix of its
    /// sprite name; any other value maps to 0.
    /// </summary>
    int ToCoinIndex(int number)
    {
        int index = 0;
        if (number == 1)
        {
            index = 0;
        }
        else if (number == 2)
        {
            index = 1;
        }
        else if (number == 5)
        {
            index = 2;
        }
        else if (number == 10)
        {
            index = 3;
        }
        else if (number == 50)
        {
            index = 4;
        }
        else if (number == 100)
        {
            index = 5;
        }
        else if (number == 150)
        {
            index = 6;
        }
        else if (number == 200)
        {
            index = 7;
        }
        else if (number == 250)
        {
            index = 8;
        }
        else if (number == 300)
        {
            index = 9;
        }

        return index;
    }

    /// <summary>
    /// Launches one coin from the parent's position, up-left or up-right at random, with strength
    /// scaled by a random factor in [1.05, 1.5); a factor of 1.2 gives (±1.44, 3.6). It stores the
    /// coin's value and advances coinsIndex.
    /// </summary>
    void InstantiateGolds(GameObject gold, GameObject parent, int goldCount)
    {
        GameObject go = Instantiate(gold, parent.transform.position, Quaternion.identity, ballPool.transform);
        int index = UnityEngine.Random.Range(0, 2);
        float A = UnityEngine.Random.Range(1.05f, 1.5f);
        if (index == 0)
        {
            go.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.4f, 1) * impulsePower * A, ForceMode2D.Impulse);
        }
        else
        {
            go.GetComponent<Rigidbody2D>().AddForce(new Vector2(0.4f, 1) * impulsePower * A, ForceMode2D.Impulse);
        }
        go.GetComponent<Gold>().value = goldCount;
        coinsIndex++;
    }



    /// <summary>
    /// Shows the saved score plus this level's points; the label stops changing once isGameOver is
    /// set.
    /// </summary>
    public void AddTipsScore()
    {
        if (isGameOver)
            return;

        tipsScore.text = (GameData.Instance.Score + (int)playerScore).ToString();

    }

    /// <summary>
    /// Balls per level by tier: up to 10 gives 20, 11 to 30 gives 30, 31 to 60 gives 40, 61 to 100
    /// gives 50, 101 to 150 gives 60, 151 to 210 gives 70 and above 210 gives 80. Level 0 or below
    /// falls into the first tier.
    /// </summary>
    int LevelBallsCount(int level)
    {
        if (level <= 10)
        {
            return 20;
        }
        else if (level > 10 && level <= 30)
        {
            return 30;
        }
        else if (level > 30 && level <= 60)
        {
            return 40;
        }
        else if (level > 60 && level <= 100)
        {
            return 50;
        }
        else if (level > 100 && level <= 150)
        {
            return 60;
        }
        else if (level > 150 && level <= 210)
        {
            return 70;
        }
        else if (level > 210)
        {
            return 80;
        }

        return level;
    }

    /// <summary>
    /// Picks the target from two truncated formulas: a = FireSpeed × FirePower + DifficultyBase ×
    /// 1.2, and b = FireSpeed × FirePower × 0.1 × (0.5 + 0.5 × level). b is used only when it is at
    /// least 50 and not below a; otherwise a is used. With speed × power 20 and DifficultyBase 10,
    /// a is 32. At level 9 b is 10, giving 32; at level 49 b is 50, giving 50.
    /// </summary>
    float CalculateScore(int level)
    {
        float speedFirePower = (int)((GameData.Instance.UpgradeLevel_FireSpeed * GameData.Instance.UpgradeLevel_FirePower) + GameData.Instance.DifficultyBase * 1.2f);

        float speedFirePower2 = (int)((GameData.Instance.UpgradeLevel_FireSpeed * GameData.Instance.UpgradeLevel_FirePower) * 0.1f * (0.5f + level * 0.5f));

        float result = 0;

        if (speedFirePower2 < 50)
        {
            Debug.Log("执行难度系数算法");
            result = speedFirePower;
        }
        else
        {
            Debug.Log("执行计划算法");
            result = speedFirePower2;
        }

        if (speedFirePower2 < speedFirePower)
        {
            Debug.Log("执行计划算法 " + "但是计划算法不合理 所以实际值为难度系数算法");
            result = speedFirePower;

            return result;
        }

        return result;

    }

    /// <summary>
    /// Fills BallsLoop greedily. Each pass tries one ball of each level, largest first, taking
    /// level-1 descendants from count (8, 4, 2, 1) and value × level from score (32, 12, 4, 1). The
    /// larger levels need something left over, and the loop ends when not even a level-1 ball fits.
    /// For count 18 and score 100 it adds 4, 3, 2, 1, then 2, 1, using all 18 and leaving 46.
    /// </summary>
    void GetBallsList(int count, int score)
    {
        while (true)
        {
            if (count - 8 > 0 && score - 32 > 0)
            {
                score -= 32;
                count -= 8;
                BallsLoop.Add(4);
            }

            if (count - 4 > 0 && score - 12 > 0)
            {
                score -= 12;
                count -= 4;
                BallsLoop.Add(3);
            }

            if (count - 2 > 0 && score - 4 > 0)
            {
                score -= 4;
                count -= 2;
                BallsLoop.Add(2);
            }

            if (count - 1 >= 0 && score - 1 >= 0)
            {
                score -= 1;
                count -= 1;
                BallsLoop.Add(1);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Shuffles the plan after index 0: each position from 1 swaps with a random position from 1 to
    /// Count - 2, since Next's upper bound is exclusive. Later passes look for two level-3 balls,
    /// then two level-2 balls, side by side, and swap the second with the ball after it. This
    /// separates the pair unless the following ball is the same level, and the counts do not
    /// change.
    /// </summary>
    void DisruptOrder(List<int> list)
    {
        System.Random rdm = new System.Random();
        int randomIndex = 1;
        int temp = 0;
        for (int i = 1; i < list.Count; i++)
        {
            randomIndex = rdm.Next(1, list.Count - 1);
            if (randomIndex != i)
            {
                temp = list[i];
                list[i] = list[randomIndex];
                list[randomIndex] = temp;
            }
        }

        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 3 && i < list.Count - 1)
            {
                if (list[i + 1] == 3 && i + 1 < list.Count - 1)
                {
                    int tmp = list[i + 1];
                    list[i + 1] = list[i + 2];
                    list[i + 2] = tmp;
                }
                else if (list[i + 1] == 8 && i + 1 == list.Count - 1)
                {
                    int tmp = list[i];
                    list[i] = list[i - 1];
                    list[i - 1] = tmp;
                }
            }
        }
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 2 && i < list.Count - 1)
            {
                if (list[i + 1] == 2 && i + 1 < list.Count - 1)
                {
                    int tmp = list[i + 1];
                    list[i + 1] = list[i + 2];
                    list[i + 2] = tmp;
                }
                else if (list[i + 1] == 4 && i + 1 == list.Count - 1)
                {
                    int tmp = list[i];
                    list[i] = list[i - 1];
                    list[i - 1] = tmp;
                }
            }
        }
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 0)
            {
                temp = list[i];
                list[i] = list[list.Count - 1];
                list[list.Count - 1] = temp;
                break;
            }
        }
    }

    /// <summary>
    /// Gives each ball a value. The first ball gets the level number (2 at level 1), and the others
    /// get base values 1, 2, 4 and 8 for levels 1 to 4. The weighted total (value × level) of these
    /// values is taken from score, and the remainder is spread below.
    /// </summary>
    void DistributionScores(int level, List<int> ballsLevelScore, List<int> ballsLoop, float score)
    {
        if (level == 1)
        {
            //level 1 => 2;
            ballsLevelScore.Add(2);
        }
        else
        {
            ballsLevelScore.Add(level);
        }
        for (int i = 1; i < ballsLoop.Count; i++)
        {
            //  level 1 => 1
            if (ballsLoop[i] == 1)
            {
                ballsLevelScore.Add(1);
            }
            //  level 2 => 2
            else if (ballsLoop[i] == 2)
            {
                ballsLevelScore.Add(2);
            }
            // level 3 => 4
            else if (ballsLoop[i] == 3)
            {
                ballsLevelScore.Add(4);
            }
            // level 4 => 8
            else if (ballsLoop[i] == 4)
            {
                ballsLevelScore.Add(8);
            }

        }

        int resultLength = 0;
        for (int i = 0; i < ballsLevelScore.Count; i++)
        {
            resultLength += ballsLevelScore[i] * BallsLoop[i];
        }

        Debug.Log("小球合理分裂最低值:" + resultLength);
        int _score = (int)score;
        _score -= resultLength;
        Debug.Log("剩余分裂值：" + _score);

        // A remainder no larger than the ball count goes entirely to the first level-1 ball; a
        // negative remainder lowers that ball's value instead.
        if (_score <= ballsLoop.Count)
        {
            for (int i = 0; i < ballsLoop.Count; i++)
            {
                if (ballsLoop[i] == 1)
                {
                    BallsLevelScore[i] += _score;
                    Debug.Log("增加下标：" + i);
                    break;
                }
            }
        }
        else
        {
            // Otherwise each pass runs from index 1 and adds value in steps whose weighted cost
            // matches the points spent: level 1 gains +4 for 4, level 2 +3 for 6, level 3 +2 for 6
            // and level 4 +1 for 4. The larger levels need more than their cost left. A level-1
            // ball takes the whole remainder once 4 or less is left, which is the only way the
            // loop ends, so it relies on a level-1 entry after index 0. For balls [2, 1, 3] with
            // 10 left, the level-1 ball gains +4, +4 and then +2.
            while (true)
            {
                for (int i = 1; i < ballsLoop.Count; i++)
                {
                    if (ballsLoop[i] == 1)
                    {
                        if (_score - 4 > 0)
                        {
                            BallsLevelScore[i] += 4;
                            _score -= 4;
                        }
                        else
                        {
                            BallsLevelScore[i] += _score;
                            _score = 0;
                        }

                    }
                    else if (ballsLoop[i] == 2)
                    {
                        if (_score - 6 > 0)
                        {
                            BallsLevelScore[i] += 3;
                            _score -= 6;
                        }
                    }
                    else if (ballsLoop[i] == 3)
                    {
                        if (_score - 6 > 0)
                        {
                            BallsLevelScore[i] += 2;
                            _score -= 6;
                        }

                    }
                    else if (ballsLoop[i] == 4)
                    {
                        if (_score - 4 > 0)
                        {
                            BallsLevelScore[i] += 1;
                            _score -= 4;
                        }

                    }

                }

                if (_score == 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Coin total for a level: 20 at level 1, then 1.08 × the previous level's total, rounded half
    /// up, giving 22 at level 2 and 24 at level 3. It recurses once per level, so it expects level
    /// 1 or more.
    /// </summary>
    public float GetCoinsCount(int level)
    {
        float gold = 0;
        if (level == 1)
        {
            return 20;
        }
        gold = (int)(1.08f * GetCoinsCount(level - 1) + 0.5f);
        return gold;
    }

    /// <summary>
    /// Shares coins into ballCount values. Every entry starts at the denomination GetMultiple
    /// picks. Entries are then raised one at a time to the next denomination while the leftover
    /// covers the step, and any smaller leftover is added to the next entry; a value that is not a
    /// denomination is later split into coins by GenerateGolds. With 22 coins and 20 balls the base
    /// is 1, the leftover 2 and the step 1, so two entries become 2 and the sum stays 22.
    /// </summary>
    void GetCoinsLevelScore(int coins, int ballCount)
    {
        int[] coinsArray = new int[] { 1, 2, 5, 10, 50, 100, 150, 200, 250, 300 };
        Debug.Log("一级球数量:" + ballCount + " 金币总值：" + coins);
        List<int> coinList = new List<int>();
        int multiple = GetMultiple(coins, ballCount);
        int _res = 0;
        Debug.Log("金币的基数为:" + coinsArray[multiple]);
        for (int i = 0; i < ballCount; i++)
        {
            coinList.Add(coinsArray[multiple]);
            _res += coinsArray[multiple];
        }

        int res = coins - _res;

        int grade = coinsArray[multiple + 1] - coinsArray[multiple];
        Debug.Log("当前已经添加金币数量：" + _res + " 剩余金币数量：" + res + " " + grade);
        if (res > 0)
        {
            for (int i = 0; i < coinList.Count; i++)
            {
                if (res - grade < 0)
                {
                    coinList[i] += res;
                    break;
                }
                else
                {
                    coinList[i] = coinsArray[multiple + 1];
                    res -= grade;
                    if (res <= 0)
                    {
                        break;
                    }
                }
            }
            coinList.Sort();
        }

        // Replaces the list rather than appending to it, unlike the ball plan lists.
        CoinsLevelScore = coinList;

    }



    /// <summary>
    /// Refreshes the level labels, which Start sets only once.
    /// </summary>
    public void UpdateUI()
    {
        levelTips1.text = GameData.Instance.GameLevel.ToString();
        levelTips2.text = (GameData.Instance.GameLevel + 1).ToString();
    }

    /// <summary>
    /// Prepares for the next level after a win. It clears the plan and counters so the next
    /// WaitingStart plans afresh, but keeps Score, bonus, totalGold and isDeadedAgain.
    /// </summary>
    public void GameWin_ResetData()
    {
        BallsLoop.Clear();
        BallsLevelScore.Clear();
        CoinsLevelScore.Clear();
        moneyChanged = true;

        process.fillAmount = 0.0f;
        process_Handle.value = 0.0f;
        processValue = 0.0f;

        firstInit = false;
        stopGenerateBall = false;
        index = 0;
        coinsIndex = 0;
        aliveBalls = 0;
        playerScore = 0;
        gamePauseTime = 0;

        timer = 0;
        isWin = false;
        isCount = true;
        isFirstBall = false;
        isGameOver = false;
        isFirstClick = false;
        isGameOverClick = false;
    }

    /// <summary>
    /// Full reset after a loss: the same steps as GameWin_ResetData, and it also zeroes the saved
    /// Score, bonus, totalGold and isDeadedAgain.
    /// </summary>
    public void GameOver_ResetData()
    {
        BallsLoop.Clear();
        BallsLevelScore.Clear();
        CoinsLevelScore.Clear();
        moneyChanged = true;

        process.fillAmount = 0.0f;
        process_Handle.value = 0.0f;
        processValue = 0.0f;

        firstInit = false;
        stopGenerateBall = false;
        index = 0;
        coinsIndex = 0;
        aliveBalls = 0;
        playerScore = 0;
        gamePauseTime = 0;
        bonus = 0;

        timer = 0;
        isWin = false;
        isCount = true;
        isFirstBall = false;
        isGameOver = false;
        GameData.Instance.Score = 0;
        isFirstClick = false;
        isDeadedAgain = false;
        totalGold = 0;
        isGameOverClick = false;
    }

    /// <summary>
    /// Destroys every ball and coin under the pool; Destroy takes effect after the current frame's
    /// update, so the children keep their indexes while the loops walk them.
    /// </summary>
    public void ClearBallsAndCoins()
    {
        GameObject effectPool = GameObject.FindGameObjectWithTag("BallPool");

        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                Destroy(effectPool.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                Destroy(effectPool.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Freezes balls by clearing their isRotate flag and coins by turning off their physics
    /// simulation; ResumeBallsAndCoins reverses both.
    /// </summary>
    public void PauseBallsAndCoins()
    {
        GameObject effectPool = GameObject.FindGameObjectWithTag("BallPool");

        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                effectPool.transform.GetChild(i).GetComponent<Ball>().isRotate = false;
            }
        }

        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                effectPool.transform.GetChild(i).GetComponent<Rigidbody2D>().simulated = false;
            }
        }
    }

    public void ResumeBallsAndCoins()
    {
        GameObject effectPool = GameObject.FindGameObjectWithTag("BallPool");

        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                effectPool.transform.GetChild(i).GetComponent<Ball>().isRotate = true;
            }
        }
        for (int i = 0; i < effectPool.transform.childCount; i++)
        {
            if (effectPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                effectPool.transform.GetChild(i).GetComponent<Rigidbody2D>().simulated = true;
            }
        }
    }

    /// <summary>
    /// Returns the index of the largest denomination d with coins ≥ minCount × d, using bands up to
    /// 500 × minCount. For 22 coins and 20 balls, 22 lies in [20, 40), so it returns 0 (value 1).
    /// Below minCount, or from 500 × minCount up, no band matches and it returns 0.
    /// </summary>
    int GetMultiple(int coins, int minCount)
    {
        int index = 0;
        if ((coins >= minCount) && (coins < minCount * 2))
        {
            index = 0;
        }
        if ((coins >= (minCount * 2)) && (coins < (minCount * 5)))
        {
            index = 1;
        }
        if ((coins >= (minCount * 5)) && (coins < (minCount * 10)))
        {
            index = 2;
        }
        if ((coins >= (minCount * 10)) && (coins < (minCount * 50)))
        {
            index = 3;
        }
        if ((coins >= (minCount * 50)) && (coins < (minCount * 100)))
        {
            index = 4;
        }
        if ((coins >= (minCount * 100)) && (coins < (minCount * 150)))
        {
            index = 5;
        }
        if ((coins >= (minCount * 150)) && (coins < (minCount * 200)))
        {
            index = 6;
        }
        if ((coins >= (minCount * 200)) && (coins < (minCount * 250)))
        {
            index = 7;
        }
        if ((coins >= (minCount * 250)) && (coins < (minCount * 300)))
        {
            index = 8;
        }
        if ((coins >= (minCount * 300)) && (coins < (minCount * 500)))
        {
            index = 9;
        }

        return index;
    }

    /// <summary>
    /// Vibrates the handheld device unless noVibrate is set.
    /// </summary>
    public void VibrateFunc()
    {
        if (!noVibrate)
        {
            Debug.Log("震动");
            Handheld.Vibrate();
        }

    }
}
