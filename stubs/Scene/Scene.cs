// Stand-in for the Unity scene and prefabs, which are not in this repository: builds the objects that the
// scripts look up, their components and inspector values, and registers the prefabs with Resources.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // Panels are hidden by moving them to y -12, as the scripts do.
    public static List<GameObject> panels = new List<GameObject>();

    // Empties the engine, points the code's fixed origins at the server stand-in, and builds the scene.
    public static void Build(GameServer server)
    {
        Engine.Reset();
        Web.origins.Clear();
        if (server != null)
        {
            Web.origins["https://ads.example"] = server.url;
            Web.origins["http://203.0.113.10"] = server.url;
        }
        panels.Clear();
        Application.identifier = "com.example.ufoballs";
        BuildPrefabs();

        GameObject canvas = new GameObject("Canvas");
        Tagged("BallPool", null, "BallPool");
        Tagged("Explode_Effect", null, "Explode_Effect");
        Tagged("ScoreCanvas", canvas, "ScoreCanvas");

        GameObject ground = new GameObject("Plane");
        ground.transform.position = new Vector3(0, -4.5f, 0);
        ground.AddComponent<Plane>();
        ground.AddComponent<Collider2D>();

        GameObject ufo = Tagged("UFO", null, "Player");
        ufo.transform.position = new Vector3(0, -4, 0);
        ufo.AddComponent<Image>();
        ufo.AddComponent<Animator>();
        ufo.AddComponent<Collider2D>();

        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        controller.ufo = ufo.AddComponent<UFOController>();
        controller.defaultInsertAds = 3;
        for (int i = 0; i < 4; i++)
        {
            float side = i < 2 ? -1 : 1;
            controller.ballStartPosition.Add(Point("BallStart" + i, side * 4, 3 - i % 2, null));
            controller.ballEndPosition.Add(Point("BallEnd" + i, side * 2, 3 - i % 2, null));
        }
        controller.goldEnd_Pos = Point("GoldEnd", -2, 5, canvas);
        controller.levelTips1 = Label("LevelTips1", canvas);
        controller.levelTips2 = Label("LevelTips2", canvas);
        controller.tipsScore = Label("TipsScore", canvas);
        controller.process = new GameObject("Process").AddComponent<Image>();
        controller.process.transform.SetParent(canvas.transform);
        controller.process_Handle = new GameObject("ProcessHandle").AddComponent<Scrollbar>();
        controller.process_Handle.transform.SetParent(canvas.transform);

        HomePageManager home = new GameObject("HomePageManager").AddComponent<HomePageManager>();
        home.UFO = ufo;
        home.playerCoins = Label("PlayerCoins", canvas);
        home.playerCoins1 = Label("PlayerCoins1", canvas);

        GameObject gameOver = Panel("GameOver", canvas);
        gameOver.AddComponent<GameOver>();
        home.gameOver = gameOver;
        home.level_Text = Label("LevelText", gameOver);
        home.gameOver_RewardCoin = Label("RewardCoin", gameOver);
        controller.gameOver_LevelTips1 = Label("GameOverLevelTips1", gameOver);
        controller.gameOver_LevelTips2 = Label("GameOverLevelTips2", gameOver);
        controller.gameOver_LevelTips3 = Label("GameOverLevelTips3", gameOver);
        controller.gameOver_LevelTips4 = Label("GameOverLevelTips4", gameOver);
        home.gameOver_TipsToContinue = Child("TipsToContinue", gameOver);
        home.gameOver_TipsToContinue_NoAds = Child("TipsToContinue_NoAds", gameOver);

        home.gameWin = Panel("GameWin", canvas);
        home.gameWin_LevelCleared = Label("LevelCleared", home.gameWin);
        home.gameWin_TipsToContinue = Child("TipsToContinue", home.gameWin);

        foreach (GameObject tips in new[] { home.gameOver_TipsToContinue, home.gameOver_TipsToContinue_NoAds, home.gameWin_TipsToContinue })
        {
            tips.transform.localScale = new Vector3(0, 0, 0);
        }

        home.skins = Panel("Skins", canvas);
        home.change_bg = Panel("ChangeBg", canvas);
        home.share = Panel("Share", canvas);

        home.extraLife = Child("ExtraLife", canvas);
        home.extraLife.AddComponent<Image>();
        home.extraLife.AddComponent<ExtraLife>();
        home.extraLife.SetActive(false);
        panels.Add(home.extraLife);
        home.extraLife_Info = Child("ExtraLife_Info", home.extraLife);
        home.noThanks = Child("NoThanks", home.extraLife);

        new GameObject("SDKManager").AddComponent<SDKManager>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("SDKArgsEventHandle").AddComponent<SDKArgsEventHandle>();
        new GameObject("ShareManager").AddComponent<ShareManager>();
    }

    // A physics contact: OnTriggerEnter2D (or OnCollisionEnter2D) on the first object named or tagged target whose
    // collider is on, from the collider of the object named or tagged other, or from a bare collider of that name.
    public static bool Contact(bool trigger, string target, string other)
    {
        GameObject hit = Engine.Scene().FirstOrDefault(go => (go.name == target || go.tag == target) && !Engine.Destroying(go)
            && (go.GetComponent<Collider2D>() == null || go.GetComponent<Collider2D>().enabled));
        if (hit == null)
        {
            return false;
        }
        GameObject source = Engine.Scene().FirstOrDefault(go => go.name == other || go.tag == other);
        Collider2D collider = source == null ? null : source.GetComponent<Collider2D>();
        if (collider == null)
        {
            GameObject bare = new GameObject(other);
            collider = bare.AddComponent<Collider2D>();
            Object.Destroy(bare);
        }
        if (trigger)
        {
            Engine.Contact(hit, "OnTriggerEnter2D", collider);
        }
        else
        {
            Engine.Contact(hit, "OnCollisionEnter2D", new Collision2D { collider = collider });
        }
        return true;
    }

    static void BuildPrefabs()
    {
        for (int level = 1; level <= 4; level++)
        {
            GameObject ball = Engine.NewPrefab("Prefabs/BallLevel" + level, "Ball");
            ball.transform.localScale = Vector3.one * (0.5f + level * 0.25f);
            ball.AddComponent<Ball>();
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<Collider2D>();
            Engine.NewPrefab("Effect/Explode_Effect_" + level);
        }
        GameObject gold = Engine.NewPrefab("Prefabs/Gold", "Gold");
        gold.AddComponent<Image>();
        gold.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        gold.AddComponent<Collider2D>();
        gold.AddComponent<Gold>();
        GameObject popup = Engine.NewPrefab("Prefabs/PopupScore");
        popup.AddComponent<PopupAnimation>();
        Label("Score", popup);
    }

    // The popup prefab's animation: it shows for a second and is gone.
    class PopupAnimation : MonoBehaviour
    {
        public float life = 1f;

        void Update()
        {
            life -= Time.unscaledDeltaTime;
            if (life <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        return go;
    }

    static GameObject Tagged(string name, GameObject parent, string tag)
    {
        GameObject go = Child(name, parent);
        go.tag = tag;
        return go;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Child(name, parent);
        panel.transform.position = new Vector3(0, -12, 0);
        panels.Add(panel);
        return panel;
    }

    static Text Label(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    static Transform Point(string name, float x, float y, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.transform.position = new Vector3(x, y, 0);
        return go.transform;
    }
}
