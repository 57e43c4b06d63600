using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RoundTests
{
    readonly ITestOutputHelper output;
    public RoundTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Explore()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        TestGame.NewScene(TestGame.Returning());
        output.WriteLine("scene " + sw.ElapsedMilliseconds);
        TestGame.Steps("tap:PlayButton");
        output.WriteLine("screen " + TestGame.Screen);
        if (TestGame.Screen == UIScreenType.StartOffer) TestGame.Steps("tap:CloseOfferButton");
        output.WriteLine("screen " + TestGame.Screen);
        var gm = GameManager.Instance;
        var ais = gm.Units.Skip(1).ToList();
        var start = ais.Select(a => a.Position).ToList();
        int boosted = 0;
        for (int s = 0; s < 10 * 60; s++)
        {
            Player.Wait(Host.FrameStep);
            if (boosted == 0 && ais.Any(a => a.BoostEnabled)) output.WriteLine("first boost " + Time.time);
            boosted += ais.Count(a => a.BoostEnabled);
            if (ais.Any(a => a.KillCount > 0)) { output.WriteLine("first kill " + Time.time); break; }
        }
        sw.Restart();
        TestGame.NewScene(TestGame.Returning());
        output.WriteLine("scene2 " + sw.ElapsedMilliseconds);
        output.WriteLine("sim " + sw.ElapsedMilliseconds);
        output.WriteLine("boosted frames " + boosted + " kills " + string.Join(",", ais.Select(a => a.KillCount)) + " alive " + ais.Count(a => a.IsAlive) + " player " + gm.PlayerUnit.IsAlive + " " + TestGame.Screen);
        output.WriteLine("masses " + string.Join(",", ais.Select(a => a.Mass)));
    }
}
