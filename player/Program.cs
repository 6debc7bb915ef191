// The host's part: the boot object with AppManager, then the stand-in player on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        new GameObject("AppManager").AddComponent<AppManager>();
        StandInPlayer.Run(Console.In);
    }
}
