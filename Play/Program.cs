/*
 * Seeds the random generator with a fixed value, builds the scene, runs one second, plays each
 * argument as a step, prints a summary, and exits with 1 if any step failed.
 */
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Random.InitState(20240601);
        Scene.Build();
        Player.Wait(1f);
        foreach (string step in args)
        {
            Player.Step(step);
        }
        Player.Summary();
        return Player.Errors == 0 ? 0 : 1;
    }
}
