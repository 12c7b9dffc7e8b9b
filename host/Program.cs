// The start: runs the game's scenes on the engine stand-in and reads one command a line, from a
// file named on the command line or from standard input.
//   dotnet run --project host -- [--data DIR] [--seed N] [--screen WxH] [COMMAND_FILE]
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "save", file = null;
        int seed = 0, width = 1080, height = 1920;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--screen")
            {
                string[] size = args[++i].Split('x');
                width = int.Parse(size[0]);
                height = int.Parse(size[1]);
            }
            else file = args[i];
        }

        Host host = new Host(Console.WriteLine);
        host.Start(data, seed, width, height);
        TextReader input = file == null ? Console.In : new StreamReader(file);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!host.Do(line)) break;
        }
        return 0;
    }
}
