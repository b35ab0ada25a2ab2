using System;

namespace Host
{
    // The start: does what Unity does on a phone (loads the "start" scene, runs the frames), and
    // reads typed commands from standard input, one a line.
    public static class Program
    {
        public static int Main()
        {
            Commands commands = Commands.Boot();
            string line;
            while (!commands.Quit && (line = Console.ReadLine()) != null)
            {
                commands.Run(line);
            }
            commands.Shutdown();
            return 0;
        }
    }
}
