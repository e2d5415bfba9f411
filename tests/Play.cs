// Each test plays the host's scenes through its commands, in a fresh save folder, with the log captured.
using System;
using System.IO;
using System.Linq;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share the engine's static state, so they run one at a time.
/// </summary>
public abstract class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected readonly string dir = Directory.CreateTempSubdirectory("beach").FullName;

    /// <summary>
    /// Statics outlive a test, so each one is reset here before the test's start.
    /// </summary>
    protected Play()
    {
        Console.SetOut(log);
        Application.persistentDataPath = dir;
        Screen.width = 720;
        Screen.height = 1280;
        // A fixed seed makes random counts, such as the bonus crystals, repeatable.
        UnityEngine.Random.InitState(7);
        scr_Perm.difficulty = 0;
        scr_Perm.type.Clear();
        scr_Game.i_score = 0;
        AndroidNotificationCenter.channels.Clear();
        AndroidNotificationCenter.scheduled.Clear();
    }

    protected void Start(int level = 0, int gems = 0, bool accept = true, bool vibrate = true, int map = 0, bool push = true)
    {
        File.WriteAllText(SavePath, "{\"i_level\":" + level + ",\"i_money\":" + gems + ",\"index\":" + map + ",\"accept\":" + Json(accept)
            + ",\"bl_setVibrate\":" + Json(vibrate) + ",\"pushnotstart\":" + Json(push) + "}");
        Host.Start();
    }

    static string Json(bool b) { return b ? "true" : "false"; }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Command(c);
    }

    // Plays every stage of the level with the vacuum in the middle of the road.
    protected static void PlayLevel()
    {
        Do("tap");
        for (int i = 0; i < scr_Perm.i_stages; i++) Do("run", "frames 120");
    }

    protected string SavePath { get { return dir + "/data2.dat"; } }
    protected string Log { get { return log.ToString(); } }
    /// <summary>
    /// The log grows over every start in a test, so counts are totals.
    /// </summary>
    protected int Count(string line) { return Log.Split('\n').Count(l => l.Contains(line)); }
    /// <summary>
    /// The newest object with the name wins, so lookups after a reload find the fresh copy.
    /// </summary>
    protected static GameObject G(string name) { return Engine.objects.Last(g => g.name == name); }
    protected static string T(string name) { return G(name).GetComponent<Text>().text; }

    // No script may have thrown (the engine logs what a message throws and goes on, as Unity does).
    public void Dispose()
    {
        // The console is restored and the folder deleted before the check, so a failing check
        // still cleans up.
        Console.SetOut(console);
        Directory.Delete(dir, true);
        Assert.DoesNotContain("Exception", Log);
    }
}
