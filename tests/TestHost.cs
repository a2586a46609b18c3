// Test helper: one booted run of the game through the host, with a fresh data folder per test.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestHost : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "slice-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();
    public GameHost Host;

    public TestHost()
    {
        Boot();
    }

    /// <summary>Starts the game again on the same data folder, as a restarted host would.</summary>
    public void Boot(int seed = 1)
    {
        Host = new GameHost(Output);
        Host.Boot(DataDir, seed);
    }

    /// <summary>Runs commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = Output.GetStringBuilder().Length;
        foreach (string command in commands)
            Host.Execute(command);
        return Output.ToString().Substring(start);
    }

    public void Dispose()
    {
        UnityEngine.Engine.Log = null;
        if (Directory.Exists(DataDir))
            Directory.Delete(DataDir, true);
    }
}
