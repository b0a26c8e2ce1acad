using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started by the host as a player starts it, on a save of its own; the game's static state
// left by an earlier test is cleared first, as a new process would have it.
public sealed class Game : IDisposable
{
    public readonly Host Host = new Host();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string SavePath;
    readonly bool ownSave;

    public Game(Action save = null, bool testMode = false, string crossUrl = "http://127.0.0.1:1/get_url", string savePath = null)
    {
        Engine.Reset();
        SupersonicEvents.Reset();
        PlayGamesPlatform.Scores.Clear();
        PlayGamesPlatform.Achievements.Clear();
        MissionManager.currentMission.Clear();
        MissionManager.currentImage.Clear();
        CrossMarketingManager.checkLogin = false;
        PlayerController.missionIndex = 0;
        GameManager.gameStarted = GameManager.canRespawn = false;
        GameManager.ScorePoint = 0f;
        GameManager.CurrentBestPoint = 0;
        foreach (Type manager in new[] { typeof(ADSManager), typeof(IAPManager), typeof(SocialPlatformManager), typeof(SoundManager) })
            manager.GetField("created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        UnityEngine.Random.InitState(7);
        ownSave = savePath == null;
        SavePath = savePath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");
        PlayerPrefs.Path = SavePath;
        save?.Invoke();
        Scenes.TestMode = testMode;
        Scenes.CrossPromotionUrl = crossUrl;
        Console.SetOut(log);
        Host.Launch();
    }

    public string Log => log.ToString();
    public PlayerController Player => PlayerController.Instance;
    public UIManager UI => UIManager.Instance;

    public static Text Text(string name) => UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name);

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public void Click(string name) => Assert.True(Host.Click(name), name + " does not respond");

    // From the tap to the launch, after READY and GO.
    public void StartRound()
    {
        Click("Tap");
        for (int i = 0; i < 200 && !GameManager.gameStarted; i++) Host.Frames(1);
    }

    // Spins the way the front prompt asks until the goal is met, and lets go where the spin dies out
    // upright (it runs on for about two frames' worth of turn after the release).
    public void Spin(Func<bool> goal)
    {
        Input.mousePosition = new Vector3(MissionManager.currentMission[0] == 0 ? 100 : 600, 600, 0);
        Input.mouseHeld = true;
        for (int i = 0; i < 150; i++)
        {
            Host.Frames(1);
            float z = (Player.transform.rotation.eulerAngles.z + Player.myRig.angularVelocity * 2 / 60 + 720) % 360;
            if (goal() && Math.Min(z, 360 - z) < 12) break;
        }
        Input.mouseHeld = false;
    }

    // Frames until the hero is back on the ground: a bounce or the end of the round.
    public void Land()
    {
        float power = PlayerController.CurrentUpPow;
        for (int i = 0; i < 600 && GameManager.gameStarted && PlayerController.CurrentUpPow == power; i++) Host.Frames(1);
    }

    public void Dispose()
    {
        Host.Quit();
        Console.SetOut(console);
        if (ownSave) File.Delete(SavePath);
        Assert.Empty(Engine.Exceptions);
    }
}
