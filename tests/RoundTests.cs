/*
 * Tests of a round: movement, eating, levelling, dying and respawning, run by stepping the built
 * scene. Most tests call Round for a new scene started at a given level. They then move the player
 * and AI units directly with Put or SetPosition, and step frames with TestGame.Steps or poll with
 * WaitFor. The checks cover game state, screens and labels. The last tests call the rules
 * directly: level from mass, skin unlocks, the day streak, the stored controller type and AI
 * perception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// A round from GameManager.StartGame in the built scene, then the rules it rests on.
public class RoundTests
{
    static GameManager Game => GameManager.Instance;
    static PlayerUnit Me => GameManager.Instance.PlayerUnit;
    static Unit Ai(int i) => GameManager.Instance.Units[i];
    /// <summary>
    /// The area spans -Half to Half on each axis, as the bounds check in the collectible test
    /// assumes.
    /// </summary>
    static float Half => Values.Instance.AreaSize / 2f;

    static void Put(Unit u, Vector2 at, Vector2 dir, int mass, int point = 0, string name = "AI")
    {
        // Reinitialises an existing unit with its own index instead of making a new one, so Ai(i)
        // still returns it. Only the place, direction, mass, point and name vary between tests.
        u.InitializeWithPoint(u.Index, name, at, dir, 0, Color.white, Color.white, point, mass, 0);
    }

    static void Round(int level = 1, float percentage = 16.7f, Dictionary<string, object> prefs = null)
    {
        TestGame.NewScene(prefs ?? TestGame.Returning());
        // The percentage is passed on to StartGame; PlayerGrowsLevelsZoomsOutAndRefillsBoost
        // raises it to 90.
        Game.StartGame(level, percentage);
    }

    // Outside the area, out of every AI's reach (the count-down gives 5 s there).
    static void Aside(float y = 0)
    {
        Me.SetPosition(new Vector2(Half + 8, y));
    }

    static string Text(string name) => Scene.Find(name).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void AiUnitsRoamHuntFleeAndBoost()
    {
        TestGame.NewScene(TestGame.Returning());
        // This test starts the round from the menu, not through Round.
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton");
        Assert.Equal(UIScreenType.Game, TestGame.Screen);
        Unit hunter = Ai(1), prey = Ai(2);
        // Both units start above the area, 4 apart, facing up. The hunter (500) is on the left and
        // the prey (380) on the right.
        Put(hunter, new Vector2(-2, Half + 4), Vector2.up, 500);
        Put(prey, new Vector2(2, Half + 4), Vector2.up, 380);
        List<Unit> ais = Game.Units.Skip(1).ToList();
        List<Vector2> before = ais.Select(a => a.Position).ToList();
        TestGame.Steps("wait:1");
        // Closer than 6 means neither unit has escaped nor been eaten, so the directions below
        // still come from the chase.
        Assert.True(hunter.IsAlive && prey.IsAlive && Vector2.Distance(hunter.Position, prey.Position) < 6f, "still in play");
        // Fleeing from a hunter on its left sends the prey to the right, and the hunter turns the
        // same way.
        Assert.True(prey.MoveDirection.x > 0.5f, "the prey flees");
        Assert.True(hunter.MoveDirection.x > 0.5f, "the hunter follows");
        // Each AI still alive has moved from where it stood one second before.
        Assert.All(ais.Where(a => a.IsAlive), a => Assert.NotEqual(before[ais.IndexOf(a)], a.Position));
        // At least one AI has spent some boost.
        Assert.Contains(ais, a => a.BoostTime < Unit.MaxBoostTime);
    }

    [Fact]
    public void CollectiblesAreEatenAndComeBackThroughThePool()
    {
        Round();
        // Takes the live collectible nearest the player, so moving there is a short jump.
        Collectible food = UnityEngine.Object.FindObjectsOfType<Collectible>().Where(c => c.IsAlive)
            .OrderBy(c => Vector2.Distance(c.Position, Me.Position)).First();
        int point = Me.Point, mass = Me.Mass;
        Me.SetPosition(food.Position);
        // Eaten within 0.1 s, so within a few frames of contact.
        Assert.True(TestGame.WaitFor(() => !food.IsAlive, 0.1f));
        // The gains are at least the food's mass, because more food may be eaten on the same spot.
        Assert.True(Me.Point >= point + food.Mass && Me.Mass >= mass + food.Mass);
        // The same object comes back alive, showing it was reused from the pool.
        Assert.True(TestGame.WaitFor(() => food.IsAlive, 3f), "respawned from the pool");
        TestGame.Steps("wait:0.1");
        // After one more step the respawned food lies inside the area.
        Assert.True(Mathf.Abs(food.Position.x) <= Half && Mathf.Abs(food.Position.y) <= Half);
    }

    [Fact]
    public void UnitsDieAndRespawn()
    {
        // At level 6 the player easily outweighs an AI of mass 10 dropped on it.
        Round(6);
        Unit ai = Ai(1);
        Put(ai, Me.Position, Me.MoveDirection, 10);
        Assert.True(TestGame.WaitFor(() => !ai.IsAlive, 0.1f));
        // A dead unit's object is deactivated.
        Assert.False(ai.gameObject.activeSelf);
        Assert.Equal(1, Me.KillCount);
        Assert.True(TestGame.WaitFor(() => ai.IsAlive, 3f), "respawned");
        Assert.True(ai.gameObject.activeSelf);
        // The respawn point lies outside the camera's level-of-detail area.
        Assert.False(FollowingCamera.instance.IsInsideOfLOD(ai.Position), "respawns out of sight");
    }

    [Fact]
    public void PlayerGrowsLevelsZoomsOutAndRefillsBoost()
    {
        // 90 is passed as the percentage, so one small meal lifts the player from level 1 to level
        // 2.
        Round(1, 90f);
        Aside();
        // Boost is drained below the maximum to show that levelling up refills it.
        Me.BoostTime = 1f;
        Assert.Equal(1, Me.Level);
        float scale = Me.transform.localScale.x;
        // An AI of mass 5 with 6 points is placed on the player to be eaten.
        Put(Ai(1), Me.Position, Me.MoveDirection, 5, 6);
        Assert.True(TestGame.WaitFor(() => Me.Level == 2, 0.1f));
        Assert.True(Me.transform.localScale.x > scale && Me.Point >= 6);
        Assert.Equal(Unit.MaxBoostTime, Me.BoostTime);
        TestGame.Steps("wait:0.5");
        // At level 2 the camera size is InitialCameraSize plus twice CameraZoomFactor, compared to
        // 3 decimal places after it settles.
        Assert.Equal(Values.Instance.InitialCameraSize + 2 * Values.Instance.CameraZoomFactor, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void PlayerBoostDrainsBoostTimeAndGoesFaster()
    {
        Round();
        // With no controller stored in the prefs, the static controller is the one shown.
        Assert.True(GameScreen.Instance.staticController.activeSelf, "STATIC is the default controller");
        // The player is placed outside the area, so AIs stay away. The 4.2 s of steps below fit
        // inside its 5 s count-down.
        Aside(-15);
        // A short step straightens the course, so both measured seconds run along y.
        TestGame.Steps("steer:0,1", "wait:0.1");
        float y = Me.Position.y;
        TestGame.Steps("boost:on", "wait:1");
        float boosted = Me.Position.y - y;
        // One second of boost uses one second of boost time.
        Assert.Equal(Unit.MaxBoostTime - 1f, Me.BoostTime, 1);
        TestGame.Steps("boost:off", "wait:1");
        // The second term is the distance of the unboosted second. For example, 2 units boosted
        // and 3 in total give 2 / (3 - 2 - ... ) as written: 2 / 1 = 2, so boost doubles the
        // speed.
        Assert.Equal(2f, boosted / (Me.Position.y - y - boosted), 1);
        // Boost time does not refill while boost is off.
        Assert.Equal(Unit.MaxBoostTime - 1f, Me.BoostTime, 1);
        // 2.1 s is more than the boost time left, so it runs out and the speed falls back to
        // UnitSpeed.
        TestGame.Steps("boost:on", "wait:2.1");
        Assert.Equal(0f, Me.BoostTime);
        Assert.Equal(Values.Instance.UnitSpeed, Me.Speed);
        Me.Die();
        // Death hides the boost button, which must then hold no touch.
        Assert.False(GameScreen.Instance.boostButton.GetComponent<BoostButton>().IsTouching, "the hidden button holds no touch");
    }

    [Fact]
    public void PlayerKilledByABiggerUnitNamesTheKillerThenCongratsAndMenu()
    {
        Round();
        // The AI named "Bully" with mass 400 is placed on the player, so the player is eaten and
        // the killer's name appears in the message.
        Put(Ai(1), Me.Position, Me.MoveDirection, 400, 0, "Bully");
        Assert.True(TestGame.WaitFor(() => !Me.IsAlive, 0.1f));
        Assert.Equal(UIScreenType.Dead, TestGame.Screen);
        Assert.StartsWith("Bully killed you!\nYour level was 1.", Game.DieMessageLabel.text);
        // The player's first death unlocks a skin, so the Congrats screen follows the Dead screen.
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Congrats, 4f), "first play unlocks a skin");
        TestGame.Steps("tap:CongratsCloseButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
    }

    [Fact]
    public void PlayerOutsideTheAreaCountsDownAndKillsItself()
    {
        Round();
        // Five units past the right edge, and steering right keeps the player outside.
        Me.SetPosition(new Vector2(Half + 5, 0));
        TestGame.Steps("steer:1,0", "wait:1");
        Assert.True(Me.IsAlive && GameScreen.Instance.CountDownArea.activeSelf);
        // After 1 s the label shows the time left to one decimal; for an OutsideAreaTime of 5 it
        // reads "4.0 sec.".
        Assert.Equal((PlayerUnit.OutsideAreaTime - 1f).ToString("F1") + " sec.", GameScreen.Instance.countDownText.text);
        // No death in the next OutsideAreaTime - 1.2 s, which stops 0.2 s short of the limit.
        Assert.False(TestGame.WaitFor(() => !Me.IsAlive, PlayerUnit.OutsideAreaTime - 1.2f));
        // Then death comes within half a second, as a suicide.
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Dead, 0.5f));
        Assert.StartsWith("You killed yourself!\nYour level was 1.", Game.DieMessageLabel.text);
    }

    [Fact]
    public void FinishGameAtLevelFourOffersReviveThenDeadAndMenu()
    {
        var prefs = TestGame.Returning();
        // Skin 1 is marked as already unlocked, so no Congrats screen comes between Dead and Menu.
        prefs["SkinUnlocked_1"] = 1;
        Round(4, 16.7f, prefs);
        Me.Die();
        // Dying at level 4 offers a revive before the Dead screen.
        Assert.Equal(UIScreenType.Revive, TestGame.Screen);
        Assert.StartsWith("You killed yourself!\nYour level was 4.", Game.DieMessageLabel.text);
        TestGame.Steps("tap:CloseReviveButton");
        Assert.Equal(UIScreenType.Dead, TestGame.Screen);
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Menu, 4f));
    }

    [Fact]
    public void BestFiguresOutliveTheRun()
    {
        Round();
        // An AI of mass 1 with 50 points is eaten for one kill and a higher score.
        Put(Ai(1), Me.Position, Me.MoveDirection, 1, 50);
        Assert.True(TestGame.WaitFor(() => Me.KillCount == 1, 0.1f));
        int score = Me.Point;
        Me.Die();
        // A new scene with the prefs kept opens at the menu, showing the best score and best kill
        // count from the round.
        TestGame.NewScene(keepPrefs: true);
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
        Assert.Equal(score.ToString(), Text("BestScoreText"));
        Assert.Equal("1", Text("BestKillText"));
    }

    [Fact]
    public void LevelIsTheInverseOfGetMassAtLevelBoundaries()
    {
        TestGame.NewScene(TestGame.Returning());
        for (int level = 1; level <= 8; level++)
        {
            // The mass at the start of each level maps to that level.
            Put(Ai(1), Vector2.zero, Vector2.up, Game.GetMass(level, 0));
            Assert.Equal(level, Ai(1).Level);
            // One below the next level's start mass still maps to the same level. For example,
            // GetMass(4, 0) - 1 gives level 3.
            Put(Ai(1), Vector2.zero, Vector2.up, Game.GetMass(level + 1, 0) - 1);
            Assert.Equal(level, Ai(1).Level);
        }
    }

    [Fact]
    public void AUnitEatsOnlySmallerUnitsAndTakesTheirMassPointAndOneKill()
    {
        TestGame.NewScene(TestGame.Returning());
        Unit a = Ai(1), b = Ai(2);
        // The pair sits above the area and 0.5 apart, so they touch at once.
        Vector2 at = new Vector2(0, Half + 10);
        Put(a, at, Vector2.right, 100, 3);
        Put(b, at + Vector2.right * 0.5f, Vector2.right, 100, 4);
        TestGame.Steps("wait:0.02");
        // Equal masses: neither unit eats the other.
        Assert.True(a.IsAlive && b.IsAlive, "equal masses: nobody eats");
        // Both units are reset before the second try; b is alive again.
        Put(a, at, Vector2.right, 150, 3);
        Put(b, at + Vector2.right * 0.5f, Vector2.right, 100, 4);
        TestGame.Steps("wait:0.02");
        Assert.True(a.IsAlive && !b.IsAlive);
        // a takes b's mass and points: 150 + 100 = 250 and 3 + 4 = 7, plus one kill.
        Assert.Equal((250, 7, 1), (a.Mass, a.Point, a.KillCount));
    }

    [Fact]
    public void SkinCollectionUnlocksByTheTotalsOnlyOnce()
    {
        TestGame.NewScene(TestGame.Returning());
        // One play and 5 kills are enough to unlock skins 1 and 2.
        DataManager.TotalPlayCount = 1;
        ScoreManager.TotalKillCount = 5;
        SkinCollection.Instance.CheckItems();
        // Checking twice adds no duplicate entries.
        SkinCollection.Instance.CheckItems();
        Assert.Equal(new[] { 1, 2 }, SkinCollection.Instance.IndexList);
        Assert.Equal(2, DataManager.UnlockedSkinCount);
        // 20 kills also unlock skin 3, on top of the two kept from before.
        ScoreManager.TotalKillCount = 20;
        SkinCollection.Instance.CheckItems();
        Assert.Equal(new[] { 1, 2, 3 }, SkinCollection.Instance.IndexList);
        Assert.Equal(3, DataManager.UnlockedSkinCount);
    }

    [Fact]
    public void SessionCounterCountsConsecutiveDays()
    {
        TestGame.NewScene(TestGame.Returning());
        int sessions = 0;
        SessionCounter.OnSessionCountChanged += () => sessions++;
        // Dates are written as UTC calendar days in yyyy-MM-dd form.
        Func<int, string> daysAgo = d => DateTime.UtcNow.Date.AddDays(-d).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        // A last play yesterday with a streak of 3 grows the streak to 4 on the next resume.
        DataManager.LastDailyPlayDate = daysAgo(1);
        DataManager.ConsecutiveDailyPlay = 3;
        TestGame.Steps("pause", "resume");
        Assert.Equal(4, SessionCounter.ConsecutiveDayCount);
        // A second resume on the same day leaves the streak unchanged.
        TestGame.Steps("pause", "resume");
        Assert.Equal(4, SessionCounter.ConsecutiveDayCount);
        // A gap of three days resets the streak to 1.
        DataManager.LastDailyPlayDate = daysAgo(3);
        TestGame.Steps("pause", "resume");
        Assert.Equal(1, SessionCounter.ConsecutiveDayCount);
        // The count event fires on each of the three resumes, even when the count did not change.
        Assert.Equal(3, sessions);
    }

    [Fact]
    public void StoredDynamicControllerTypeSteersTheRound()
    {
        var prefs = TestGame.Returning();
        // The stored type is read when the round starts and decides which controller is active.
        prefs["SelectedControllerType"] = "DYNAMIC";
        Round(1, 16.7f, prefs);
        Assert.True(GameScreen.Instance.dynamicController.activeSelf && !GameScreen.Instance.staticController.activeSelf);
        TestGame.Steps("steer:0,1", "wait:0.1");
        // Steering straight up gives exactly Vector2.up.
        Assert.Equal(Vector2.up, Me.MoveDirection);
    }

    [Fact]
    public void AIPerceptionFleesABiggerUnitAndSeeksASmallerOne()
    {
        TestGame.NewScene(TestGame.Returning());
        AIUnit a = (AIUnit)Ai(1);
        // Both units sit above the area with the other unit 3 to the right, so a positive x means
        // moving toward it.
        Vector2 at = new Vector2(0, Half + 6);
        Func<int, int, float> dirX = (mine, other) =>
        {
            // The physics world takes new places at the next frame; the second Put undoes that frame's moves.
            for (int i = 0; i < 2; i++)
            {
                Put(a, at, Vector2.up, mine);
                Put(Ai(2), at + Vector2.right * 3, Vector2.up, other);
                if (i == 0)
                {
                    TestGame.Steps("wait:0.01");
                }
            }
            return a.AIPerception.GetDirection().x;
        };
        // A heavier neighbour makes the AI turn away from it, and a lighter one draws it closer.
        Assert.True(dirX(100, 200) < 0, "flees");
        Assert.True(dirX(200, 100) > 0, "seeks");
        // At 105 against 100 the AI neither flees nor seeks, so the x of its direction is 0.
        Assert.Equal(0f, dirX(105, 100), 4);
    }
}
