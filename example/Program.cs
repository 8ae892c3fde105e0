using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Registers the scenes, loads the main menu, then runs typed commands from stdin until EOF or
/// until the game quits, and closes the game. Progress is kept in the file named by PLAYERPREFS_FILE.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        Scenes.Register();
        // A fixed seed, so that the same typed session plays out the same way every time.
        StandIn.Seed(1);
        StandIn.LoadScene("MainMenu");
        StandIn.Step();
        StandIn.Step();
        Console.WriteLine(Commands.Help);
        PrintErrors();
        string line;
        while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            string output = Commands.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
            PrintErrors();
        }
        StandIn.Quit();
        PrintErrors();
    }

    static void PrintErrors()
    {
        foreach (string e in StandIn.Errors)
        {
            Console.WriteLine("error: " + e);
        }
        StandIn.Errors.Clear();
    }
}
