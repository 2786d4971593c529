using System;

// The start: the console host that does the engine's part for the game's scripts.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("start: nothing to run yet");
        return 0;
    }
}
