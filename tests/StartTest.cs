// Test helper: drives the start as a user would, from a clean state, and keeps what it prints.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class StartTest : IDisposable
{
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected StartTest()
    {
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Host.Reset();
        Scenes.Register();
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

    protected string Printed => output.ToString();
    protected string Errors => errors.ToString();

    protected static GameObject Find(string path) => Host.Find(path);

    protected static T Get<T>(string path) where T : class => Host.Find(path).GetComponent<T>();

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Host.Reset();
    }
}
