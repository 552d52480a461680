using System;
using System.IO;

public static class Program
{
    /// <summary>
    /// Starts the game (--low: a low-end device) and reads commands, one a line, until the end of
    /// input.
    /// </summary>
    public static void Main(string[] args)
    {
        Host.Start(Path.Combine(Directory.GetCurrentDirectory(), "save"), Array.IndexOf(args, "--low") >= 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
