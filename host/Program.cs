// Unity's part: boots the game with the server stand-in, then reads typed commands from standard input, one a line.
using System;

static class Program
{
    public static int Main()
    {
        Console.WriteLine(!GameHost.Boot() ? "host: the main menu did not show" : GameHost.Level != null ? "host: practice run up" : "host: main menu up");
        string line;
        while (!GameHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string output = GameHost.Execute(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
        GameHost.Shutdown();
        return 0;
    }
}
