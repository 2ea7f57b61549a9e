// Stand-in for the engine's player: starts the game and runs its loop for the frames given.
// Usage: dotnet run --project stubs/Player -- --server 127.0.0.1:PORT [--frames N] [--data DIR]
//        [--platform android] (the device it stands in for: the resource update runs on a device)
using System;
using System.IO;
using UnityEngine;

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
            else if (args[i] == "--platform")
                EngineHost.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
        }
        Host.Setup(data, server);
        Host.Run(frames);
        return 0;
    }
}
