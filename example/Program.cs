// Starts the game and reads a player's commands, from the arguments (one each) or the input.
using System;
using System.Collections.Generic;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start();
        IEnumerable<string> commands = args.Length > 0 ? args : Lines();
        foreach (string command in commands)
        {
            string output = Host.Do(command);
            if (output.Length > 0) Console.WriteLine(output.TrimEnd());
            if (Host.quit) break;
        }
    }

    static IEnumerable<string> Lines()
    {
        string line;
        while ((line = Console.ReadLine()) != null) yield return line;
    }
}
