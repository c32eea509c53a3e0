// The start: builds the levels, loads the loading screen, then reads commands from standard input
// until "quit" or the end of the input, which also quits as the device would.
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : System.Environment.GetEnvironmentVariable("AQUARIUM_DATA");
            Levels.Launch(string.IsNullOrEmpty(data) ? "data" : data);

            Commands commands = new Commands();
            string line;
            while (!Engine.HasQuit && (line = System.Console.ReadLine()) != null)
            {
                commands.Run(line);
            }
            if (!Engine.HasQuit)
            {
                commands.Run("quit");
            }
            Engine.Print("host: the game has quit");
            return 0;
        }
    }
}
