/*
 * Runs the game for one test at a time. The constructor sets whether ad requests fail, captures
 * everything written to the console in Output, and starts the program on a new temporary save
 * folder. Tests then feed it command strings through Program.Execute, and the static accessors
 * look objects up by name in the live scene. Dispose undoes the console and ad settings, then
 * fails the test if the engine counted errors, and finally deletes the folder. The program and
 * engine keep their state in statics, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example host started for one test, with its own save folder; it fails the test if
/// a script threw.</summary>
public sealed class Host : IDisposable
{
    // Drags from the README: each reaches one object of a level's layout.
    public const string Straight = "drag 640 360 390 360";
    /// <summary>
    /// Each drag starts at the screen centre, and its end point sets the aim.
    /// </summary>
    public const string AtObjective = "drag 640 360 405 274";
    public const string AtCoin = "drag 640 360 423 235";
    public const string AtBlock = "drag 640 360 394 317";
    /// <summary>
    /// The same drag reaches the key, which sits at the coin's spot in its own level.
    /// </summary>
    public const string AtKey = AtCoin;

    /// <summary>
    /// The folder belongs to one Host, so a Restart reads back the data saved in it and no other
    /// test's data.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "archery-tests", Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;
    public readonly StringWriter Output = new StringWriter();

    public Host(bool adsFail = false)
    {
        MobileAds.failRequests = adsFail;
        Console.SetOut(Output);
        Restart();
    }

    /// <summary>
    /// Starts the program again on the same folder, which is how tests check that a setting or a
    /// taken coin outlives a restart.
    /// </summary>
    public void Restart() { Program.Start(folder); }

    public void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command);
    }

    public static Data Data { get { return Data.control; } }
    public static GameControl Control { get { return GameControl.instance; } }
    public static Player Player { get { return GameObject.Find("Player").GetComponent<Player>(); } }
    public static bool On(string canvas) { return GameObject.Find(canvas).GetComponent<Canvas>().enabled; }
    public static string Text(string name) { return GameObject.Find(name).GetComponentInChildren<Text>().text; }
    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    /// <summary>
    /// First throws if the controller has no source playing a clip with that name.
    /// </summary>
    public static AudioSource Audio(string clip) { return Control.GetComponents<AudioSource>().First(a => a.clip.name == clip); }

    public void Dispose()
    {
        // These run before the assert, so a failing error check still leaves the console and ad
        // flag reset for the next test.
        Console.SetOut(console);
        MobileAds.failRequests = false;
        Assert.Equal(0, Engine.Errors);
        Directory.Delete(folder, true);
    }
}
