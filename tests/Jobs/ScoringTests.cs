/*
 * Checks how hits and kills turn into score on the HUD counters. Shot targets build a combo whose
 * tally is scored once it times out, and killed enemies spawn callout prefabs whose ScoreOnStart
 * adds score and multiplier. In Precision mode the HUD score is the accuracy percentage instead.
 * Each test spawns the counters, builds targets, drives time through Engine frames or seconds, and
 * then reads ScoreCounter totals and HUD text.
 */
using UnityEngine;
using Xunit;

public class ScoringTests : GameplayJobsWorld
{
    /// <summary>Shoots its targets during a frame's Update, as the hero's gun does.</summary>
    class Gunner : MonoBehaviour
    {
        /// <summary>
        /// Targets to shoot on the next Update; Update empties the list afterwards, so each
        /// assigned list is shot exactly once.
        /// </summary>
        public Shootable[] targets = new Shootable[0];
        /// <summary>
        /// Shooting inside Update lands the kills mid-frame, so callouts that follow a kill appear
        /// on later frames, as the test timings expect.
        /// </summary>
        void Update() { foreach (Shootable t in targets) Shoot(t); targets = new Shootable[0]; }
    }

    // An enemy whose head is shot; its awards spawn a rapid-kill or a double-kill callout (score and multiplier on start).
    const string Charlies = """
        { "objects": [ { "id": "a", "name": "CharlieA", "components": [ { "type": "Health", "fields": { "deathDelayAddition": 1 } }, { "type": "CharlieAwards", "fields": { "rapidKill": { "ref": "rapid" }, "multiKillMessages": [ { "ref": "double" } ] } } ] },
                       { "id": "aBody", "name": "Body", "parent": "a", "components": [ { "type": "Rigidbody", "fields": { "isKinematic": true } } ] },
                       { "name": "Head", "parent": "aBody", "components": [ { "type": "Shootable", "fields": { "victomType": "Head", "countInCombo": true } } ] },
                       { "id": "b", "name": "CharlieB", "position": [4, 0, 0], "components": [ { "type": "Health", "fields": { "deathDelayAddition": 1 } }, { "type": "CharlieAwards", "fields": { "rapidKill": { "ref": "rapid" }, "multiKillMessages": [ { "ref": "double" } ] } } ] },
                       { "id": "bBody", "name": "Body", "parent": "b", "components": [ { "type": "Rigidbody", "fields": { "isKinematic": true } } ] },
                       { "name": "Head", "parent": "bBody", "components": [ { "type": "Shootable", "fields": { "victomType": "Head", "countInCombo": true } } ] } ],
          "prefabs": [ { "id": "rapid", "name": "RapidKill", "components": [ { "type": "MeshRenderer" }, { "type": "TextMesh" },
                           { "type": "ScoreOnStart", "fields": { "scoreAddition": 50, "priority": 1, "additionText": { "ref": "rapid" } } } ] },
                       { "id": "double", "name": "DoubleKill", "components": [ { "type": "MeshRenderer" }, { "type": "TextMesh" },
                           { "type": "ScoreOnStart", "fields": { "scoreAddition": 200, "comboMultiplierAddition": 2, "priority": 2, "additionText": { "ref": "double" } } } ] } ] }
        """;

    /// <summary>
    /// Builds a bare Shootable at a position and flags it for both combo and accuracy, so each hit
    /// feeds ComboCounter and AccuracyCounter.
    /// </summary>
    static Shootable Target(string name, Vector3 position)
    {
        Shootable target = Make<Shootable>(name);
        target.transform.position = position;
        target.countInCombo = target.countTowardsAccuracy = true;
        return target;
    }

    /// <summary>
    /// Every shot deals one point of damage with no other parameters set.
    /// </summary>
    static void Shoot(Shootable target) { target.Shot(new Shootable.OnShotParameters { damage = 1f }); }

    [Fact]
    public void ThreeHitsMakeACombo_ItsTallyIsScoredAfterTheTimeOutAndTheHudCountsUpToIt()
    {
        Spawn("Hud/Counters.json");
        Shootable target = Target("Bottle", Vector3.zero);
        // One frame passes before the first hit so the spawned counters and target are running.
        Engine.Frame();
        // Three hits with a frame after each; the combo counter shows the running count before
        // anything is scored.
        for (int i = 0; i < 3; i++) { Shoot(target); Engine.Frame(); }
        Assert.Equal("3", Text("ComboCounter/Hits"));
        // The score is still zero while the combo is open; its tally is added only after the
        // time-out.
        Assert.Equal("0", Text("ScoreCounter/HudScore"));
        // Two seconds covers both the combo time-out and the HUD counting up, so the total of 3
        // equals the three hits.
        Engine.Seconds(2f);
        Assert.Equal(3, Find<ScoreCounter>("ScoreCounter").GetTotalScore());
        Assert.Equal("3", Text("ScoreCounter/HudScore"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AKillBeforeTheEnemyFiresCallsOutARapidKill_ItsScoreAndMultiplierAreAdded()
    {
        Spawn("Hud/Counters.json");
        Spawn(Charlies);
        Engine.Frame();
        // The gunner shoots CharlieA's head on the next frame's Update.
        Make<Gunner>().targets = new[] { Find<Shootable>("CharlieA/Body/Head") };
        Engine.Frames(3);                                    // killed, called out at the next frame's end, scored on its start
        Assert.Equal("+50", Text("RapidKill(Clone)"));
        Assert.Equal(Vector3.zero, GameObject.Find("RapidKill(Clone)").transform.position);   // over the body
        Assert.Equal(50, Find<ScoreCounter>("ScoreCounter").GetTotalScore());
        Assert.Equal("50", Text("ScoreCounter/HudScore"));
        // The rapid-kill prefab sets no comboMultiplierAddition, so the multiplier stays at 1.
        Assert.Equal("1", Text("ComboCounter/Multiplier"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TwoKillsInOneFrameCallOutOneDoubleKillBetweenThemInsteadOfTwoRapidKills()
    {
        Spawn("Hud/Counters.json");
        Spawn(Charlies);
        Engine.Frame();
        // Both heads are shot in the same Update, which is what makes them one double kill.
        Make<Gunner>().targets = new[] { Find<Shootable>("CharlieA/Body/Head"), Find<Shootable>("CharlieB/Body/Head") };
        Engine.Frames(3);
        Assert.Null(GameObject.Find("RapidKill(Clone)"));
        // The callout sits between the two bodies: CharlieA is at x 0 and CharlieB at x 4, so the
        // midpoint is x 2.
        Assert.Equal(new Vector3(2f, 0f, 0f), GameObject.Find("DoubleKill(Clone)").transform.position);
        // 200 comes from the double-kill prefab alone; no 50-point rapid kills are added.
        Assert.Equal(200, Find<ScoreCounter>("ScoreCounter").GetTotalScore());
        Assert.Equal("2", Text("ComboCounter/Multiplier"));
    }

    [Fact]
    public void HitsOverShotsShowAsAccuracy_WhichIsTheHudScoreInPrecisionMode()
    {
        MissingClassesTests.MakeLevelData(8, 4);
        GameModeManager.SetGameMode(GameModes.Precision);
        Spawn("Hud/Counters.json", true);
        // Entering a level with an empty scene applies the Precision mode set above to the HUD.
        EnterLevel(4, """{ "objects": [] }""");
        Shootable target = Target("Bottle", Vector3.zero);
        AccuracyCounter accuracy = Find<AccuracyCounter>("AccuracyCounter");
        for (int i = 0; i < 4; i++) accuracy.AddShot();                 // as the hero's gun counts each shot
        for (int i = 0; i < 3; i++) Shoot(target);
        // Three hits over four counted shots: 3 / 4 = 75 percent.
        Assert.Equal("75", Text("AccuracyCounter/Accuracy"));
        Engine.Seconds(3f);
        // After three seconds the HUD score shows the accuracy, 75, not the combo tally.
        Assert.Equal("75", Text("ScoreCounter/HudScore"));
    }

    [Fact]
    public void AfterAPrecisionGameTheHudCountsTheScoreAgainInTimebombMode()
    {
        MissingClassesTests.MakeLevelData(8, 4);
        GameModeManager.SetGameMode(GameModes.Precision);
        Spawn("Hud/Counters.json", true);
        EnterLevel(4, """{ "objects": [] }""");
        // Switching to Timebomb and entering another level must bring back normal score counting
        // on the same HUD.
        GameModeManager.SetGameMode(GameModes.Timebomb);
        EnterLevel(5, """{ "objects": [] }""");
        Find<ScoreCounter>("ScoreCounter").AddScore(40);
        Engine.Seconds(3f);
        Assert.Equal("40", Text("ScoreCounter/HudScore"));
    }

    [Fact]
    public void HitsTooFewForACombo_ThatTimeOut_AreNotCountedIntoTheNext()
    {
        Spawn("Hud/Counters.json");
        Shootable target = Target("Bottle", Vector3.zero);
        Engine.Frame();
        // Two hits, fewer than a combo needs, then a two-second wait lets them time out.
        for (int i = 0; i < 2; i++) { Shoot(target); Engine.Frame(); }
        Engine.Seconds(2f);
        Shoot(target);
        Engine.Seconds(2f);
        // Had the two timed-out hits carried over, the later single hit would have made a
        // three-hit combo; the total stays 0.
        Assert.Equal(0, Find<ScoreCounter>("ScoreCounter").GetTotalScore());
    }
}
