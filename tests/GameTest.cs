/*
 * Base class for the game tests that builds the scene on its own data folder, drives it frame by
 * frame and reads what it prints. The constructor sends console output into the log buffer, clears
 * the canned Android answers, marks the network as reachable and calls Start. Start builds the
 * scene against a fresh GameServer, or with no server when offline, and runs one frame. Tests then
 * advance frames, send messages, fake contacts and look at pooled objects or the log. Dispose
 * stops the server and deletes the data folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene on a fresh data folder with the server stand-in, as the host does, and reads the log.
public class GameTest : IDisposable
{
    protected StringWriter log = new StringWriter();
    protected GameServer server;
    /// <summary>
    /// A new Guid gives each test instance its own folder; a second Start in the same test reuses
    /// it, so saved data carries over.
    /// </summary>
    protected string data = Path.Combine(Path.GetTempPath(), "ufo-test-" + Guid.NewGuid());

    protected GameController game
    {
        get { return GameController.Instance; }
    }

    public GameTest()
    {
        // The synchronized wrapper serializes writes into one buffer, so Log sees output written
        // from any thread.
        Console.SetOut(TextWriter.Synchronized(log));
        // AdLoaded leaves "isLoaded" in this table, so it is cleared to keep one test's ad state
        // out of the next.
        AndroidJavaObject.answers.Clear();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Start();
    }

    // A start of the game on this test's data folder, with the server that knows these devices.
    protected void Start(int adv = 3, bool online = true, params string[] devices)
    {
        // Start may run again inside a test; the old server is stopped first, and on the
        // constructor's first call there is none yet.
        server?.Stop();
        server = new GameServer(adv, devices.Length == 0 ? new[] { "YOUR_ANDROID_TEST_DEVICE_ID" } : devices);
        // The data path is set before the build so the scene reads and writes this test's folder.
        Application.persistentDataPath = data;
        Scene.Build(online ? server : null);
        Frames(1);
    }

    protected void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    protected void Send(string target, string method, object arg = null)
    {
        GameObject.Find(target).SendMessage(method, arg);
    }

    /// <summary>
    /// Callers loop on or assert the returned bool, as PlayToWin and the coin tests do.
    /// </summary>
    protected bool Trigger(string target, string other)
    {
        return Scene.Contact(true, target, other);
    }

    protected GameObject[] Pool(string tag)
    {
        Transform pool = GameObject.FindGameObjectWithTag("BallPool").transform;
        // Objects already marked for destruction are left out, so a ball or coin removed this
        // frame is not counted.
        return Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).gameObject).Where(go => go.tag == tag && !Engine.Destroying(go)).ToArray();
    }

    protected void Tap()
    {
        Send("HomePageManager", "TapToPlay");
        Frames(1);
    }

    // Shoots every ball and picks up every coin until the level is won.
    protected void PlayToWin()
    {
        Tap();
        // At most 1000 rounds; each round fires up to 100 contacts until none succeeds, then lets
        // 30 frames pass.
        for (int i = 0; i < 1000 && game.currentStates == GameStates.GameStart; i++)
        {
            for (int j = 0; j < 100 && (Trigger("Ball", "Bullet") || Trigger("Gold", "UFO")); j++)
            {
            }
            Frames(30);
        }
    }

    protected void AdLoaded()
    {
        // A later "isLoaded" query answers "1", then the load event goes through the SDK event
        // handler.
        AndroidJavaObject.answers["isLoaded"] = "1";
        Send("SDKArgsEventHandle", "AdsEventHandler", "6##cid&&3");
    }

    protected void AdEvent(int code)
    {
        Send("SDKArgsEventHandle", "AdsEventHandler", code.ToString());
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(data, true);
    }
}
