// The start: `dotnet run --project example [DATA_FOLDER]`, then one command a line (see README).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : null);
        Console.Write(host.Screen());
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.Write($"> {line}\n{host.Run(line)}");
        }
        UnityEngine.Engine.Quit();
        return 0;
    }
}
