using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started through the host, as a player starts it, in a fresh data folder.
public sealed class Game : IDisposable
{
    public readonly string DataDir;
    public GameHost Host { get; private set; }

    public Game(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Host = new GameHost(DataDir);
    }

    // Stops this run and starts the game again on the same data folder.
    public void Restart() => Host = new GameHost(DataDir);

    // Runs the commands, one a line, and returns what the last one printed.
    public string Do(params string[] commands)
    {
        string output = "";
        foreach (string c in commands)
        {
            output = Host.Do(c);
            Assert.False(output.StartsWith("cannot") || output.StartsWith("error"), c + ": " + output);
        }
        return output;
    }

    public string Screen => Host.Screen();

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
