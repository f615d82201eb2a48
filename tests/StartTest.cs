// Test helper: drives the start as a user would, from a clean state, and keeps what it prints.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so every test starts from
/// a reset host with its console captured.
/// </summary>
public abstract class StartTest : IDisposable
{
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    /// <summary>
    /// The original writers are kept so Dispose can put them back; the console is shared by the
    /// whole process, which is why parallel tests are turned off.
    /// </summary>
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected StartTest()
    {
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Host.Reset();
        Scenes.Register();
        // Redirection comes after the reset and scene registration, so only what the test itself
        // triggers is captured.
        Console.SetOut(output);
        Console.SetError(errors);
    }

    protected static void Load(string scene) => Host.LoadScene(scene);

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Execute(line);
        }
    }

    /// <summary>
    /// Accumulates across every Run call since construction; the text is never cleared.
    /// </summary>
    protected string Printed => output.ToString();
    protected string Errors => errors.ToString();

    protected static GameObject Find(string path) => Host.Find(path);

    protected static T Get<T>(string path) where T : class => Host.Find(path).GetComponent<T>();

    protected static string Shown(string path) => Get<UnityEngine.UI.Text>(path).text;

    /// <summary>Saves a value as the scripts do, with their key set.</summary>
    protected static void Save(string key, int value)
    {
        // The key list is assigned on every call, before SetInt, so the save uses it even if
        // earlier code changed it.
        EncryptedPlayerPrefs.keys = new[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };
        EncryptedPlayerPrefs.SetInt(key, value);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        // Resets again so state from this test does not carry into the next one.
        Host.Reset();
    }
}
