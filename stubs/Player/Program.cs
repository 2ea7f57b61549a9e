// Stand-in for the engine's player: starts the game and runs its loop for the frames given.
// Usage: dotnet run --project stubs/Player -- --server 127.0.0.1:PORT [--frames N] [--data DIR]
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string server = "127.0.0.1:8912";
        int frames = 300;
        string data = Path.Combine(Path.GetTempPath(), "xhero-player");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server")
                server = args[i + 1];
            else if (args[i] == "--frames")
                frames = int.Parse(args[i + 1]);
            else if (args[i] == "--data")
                data = args[i + 1];
        }
        Host.Setup(data, server);
        Host.Run(frames);
        return 0;
    }
}
