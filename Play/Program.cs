using UnityEngine;

// The start: builds the scene, lets it settle for a second, then plays the steps given as arguments.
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
