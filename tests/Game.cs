using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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

    static Process timeServer;
    static string timeServerUrl;

    // Until disposed, the game's time requests go to stubs/TimeServer (started once, on a free port), or nowhere.
    public static IDisposable Online(bool online)
    {
        if (online && timeServer == null)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            timeServer = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "TimeServer.dll")}\" {port}") { RedirectStandardOutput = true });
            timeServer.StandardOutput.ReadLine(); // listening
            AppDomain.CurrentDomain.ProcessExit += (_, _) => timeServer.Kill();
            timeServerUrl = "http://127.0.0.1:" + port;
        }
        string old = Environment.GetEnvironmentVariable("TIME_SERVER_URL");
        Environment.SetEnvironmentVariable("TIME_SERVER_URL", online ? timeServerUrl : null);
        return new Restore(() => Environment.SetEnvironmentVariable("TIME_SERVER_URL", old));
    }

    sealed class Restore : IDisposable
    {
        readonly Action undo;
        public Restore(Action undo) => this.undo = undo;
        public void Dispose() => undo();
    }

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
