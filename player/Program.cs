// The start: `dotnet run --project player` loads the game and reads commands from standard input until `quit` or its end.
using System;

namespace Player
{
    static class Program
    {
        static void Main()
        {
            var host = new Host(Console.Out);
            host.Start();
            if (!Console.IsInputRedirected) Console.WriteLine("type help for the commands");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                if (!host.Execute(line)) break;
            }
        }
    }
}
