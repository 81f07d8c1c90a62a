/*
 * Drives a freshly built scene through scripted commands and checks what the player sees and
 * hears: recorder pickup and aiming, sitting into night, winning at the magic tree, the squirrel's
 * path and the UI timers and fades. Each test gets its own scene from the field initializer. Input
 * and time pass only through Program.Run, via Do, so assertions read the state after the listed
 * frames have run.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Built per instance, and xUnit makes a new instance for each test, so no test sees another's
    /// changes.
    /// </summary>
    readonly Scene s = Scene.Build();

    /// <summary>
    /// Runs commands in order and fails on the first one Program.Run rejects, using the command
    /// text as the failure message.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.True(Program.Run(s, c), c);
    }

    /// <summary>
    /// Expected strings come from the same localization lookup, so the assertions do not depend on
    /// the active language.
    /// </summary>
    static string Text(string key) => LanguageManager.Instance.GetTextValue(key);
    string Bottom => Program.Shown(s.ui.bottomText);
    string Main => Program.Shown(s.ui.mainText);
    float Yaw => s.player.transform.localEulerAngles.y;
    /// <summary>
    /// Vectors match within 0.01 units of distance; the float overload compares to two decimal
    /// places.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");
    static void Near(float expected, float actual) => Assert.Equal(expected, actual, 2);

    // Puts the player at a position looking along +z.
    void Teleport(float x, float z)
    {
        s.player.transform.position = new Vector3(x, 1, z);
        // One short frame lets the scene react to the new position before anything is asserted.
        Do("wait 0.02");
    }

    [Fact]
    public void RecorderShowsItsPreviewAndIsPickedUpThenDroppedOnTheTerrainAhead()
    {
        var recorder = s.recorder1.transform;
        Assert.Equal(Text("$recorder"), Bottom);
        Assert.Equal(Text("$recorder.sub"), Program.Shown(s.ui.bottomSubText));
        Assert.Equal(1, s.preview.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Recorder1View", s.preview.GetComponent<UnityEngine.UI.RawImage>().texture.name);

        // The recorder is in view at start; E picks it up, and one second lets it settle at the
        // placeholder on the camera.
        Do("key E", "wait 1");
        Assert.Equal("pickup", AudioSource.played.Last().name);
        Assert.False(recorder.GetComponent<Collider>().enabled);
        Assert.Equal(s.camera, recorder.parent);
        Near(s.player.recorderPlaceholder.localPosition, recorder.localPosition);
        Near(s.player.recorderPlaceholder.localEulerAngles, recorder.localEulerAngles);
        Assert.Equal(0, s.preview.GetComponent<CanvasGroup>().alpha);

        // The second E drops it: after 0.2 s its collider is still off, and by 0.6 s it is on
        // again, resting 1.5 ahead of the origin.
        Do("key E", "wait 0.2");
        Assert.Equal("drop", AudioSource.played.Last().name);
        Assert.Null(recorder.parent);
        Assert.False(recorder.GetComponent<Collider>().enabled);
        Do("wait 0.4");
        Assert.True(recorder.GetComponent<Collider>().enabled);
        Near(new Vector3(0, 0, 1.5f), recorder.position);
    }

    [Fact]
    public void AimingThroughARecorderTurnsItsViewInsteadOfThePlayers()
    {
        var view = s.recorder1.GetComponentInChildren<MouseLook>();
        // With Mouse1 held, a 30 degree turn goes to the recorder's view while the player's yaw
        // stays at 0.
        Do("hold Mouse1", "mouse 30 0");
        Assert.True(view.enabled);
        Assert.All(s.player.GetComponentsInChildren<MouseLook>(), m => Assert.False(m.enabled));
        Assert.Equal(1, s.ui.aimOverlay.alpha);
        Near(30, view.transform.localEulerAngles.y);
        Near(0, Yaw);

        Do("release Mouse1");
        Assert.False(view.enabled);
        Assert.All(s.player.GetComponentsInChildren<MouseLook>(), m => Assert.True(m.enabled));
        Assert.Equal(0, s.ui.aimOverlay.alpha);
    }

    [Fact]
    public void SittingBringsTheNightWhenTheMoveEndsAndGrabBringsTheDayBack()
    {
        // Turning 90 degrees faces the chair, which has no sub text.
        Do("mouse 90 0");
        Assert.Equal(Text("$chair"), Bottom);
        Assert.Equal("", Program.Shown(s.ui.bottomSubText));
        // Night does not begin while the sitting move runs: it is still day at 1.5 s and night by
        // 2.1 s.
        Do("key E", "wait 1.5");
        Assert.False(s.game.isNight);
        Do("wait 0.6");
        Assert.True(s.game.isNight);
        Assert.Equal(Text("$night"), Main);
        Assert.Equal(Text("$leave"), Bottom);
        var start = s.squirrel.transform.position;
        // Seated yaw is held between 10 and 80: +90 stops at 80, and -100 from there stops at 10.
        Do("mouse 90 0");
        Near(80, Yaw);
        Do("mouse -100 0");
        Near(10, Yaw);
        Assert.NotEqual(start, s.squirrel.transform.position);

        // After standing, the same -100 turn is free: 10 - 100 wraps to 270.
        Do("key E", "mouse -100 0");
        Assert.False(s.game.isNight);
        Assert.False(s.squirrel.gameObject.activeSelf);
        Near(270, Yaw);
        var before = s.player.transform.position;
        Do("move 0 1 0.5");
        // More than 1.9 units covered shows that walking works again after leaving the chair.
        Assert.True(Vector3.Distance(before, s.player.transform.position) > 1.9f);
    }

    [Fact]
    public void FromTheThirdSitTheMoveTakesHalfTheTime()
    {
        Do("mouse 90 0");
        // The first two sits are still day after 1.1 s; the third is already night, so its move is
        // shorter.
        for (int sit = 1; sit <= 3; sit++)
        {
            Do("key E", "wait 1.1");
            Assert.Equal(sit == 3, s.game.isNight);
            Do("wait 1", "key E", "move 0 -1 0.5");
        }
    }

    [Fact]
    public void ShakingTheMagicTreeAfterStandingStillWins()
    {
        Teleport(13, 7.5f);
        // E pressed at 0.9 s is ignored and the prompt is missing; it appears between 0.9 and 1.1
        // s of standing still.
        Do("wait 0.9", "key E");
        Assert.NotEqual(Text("$shake"), Bottom);
        Assert.False(s.game.IsPaused());
        Do("wait 0.2");
        Assert.Equal(Text("$shake"), Bottom);

        Do("key E", "wait 6");
        Assert.True(s.game.IsPaused());
        Assert.Equal(Text("$win"), Main);
        Assert.Equal(1, s.ui.fadeScreen.alpha);
        Assert.Equal(Color.white, s.ui.fadeScreen.GetComponent<UnityEngine.UI.Image>().color);
        // While paused on the win screen, E neither picks up the recorder near the start nor
        // changes the prompt.
        Teleport(0, 0);
        Do("key E");
        Assert.Null(s.recorder1.transform.parent);
        Assert.Equal(Text("$shake"), Bottom);
    }

    // Sets the squirrel in the middle of a state and runs one frame.
    Squirrel.AgentState At(string state)
    {
        var q = s.squirrel;
        int i = q.states.FindIndex(x => x.name == state);
        // Progress is the state's midpoint as a fraction of the whole path: with times 2, 4 and 6
        // (total 12), the state at index 1 gives (2 + 4 / 2) / 12 = 0.33.
        q.progress = (q.states.Take(i).Sum(x => x.time) + q.states[i].time / 2) / q.totalTime;
        Do("wait 0.02");
        Assert.Equal(state, q.DebugOutState);
        return q.states[i];
    }

    // The trunk is a square box 0.8 wide: a point on its bark is 0.4 from the axis along x or z.
    static float FromTrunk(Vector3 point, Transform tree) => System.Math.Max(System.Math.Abs(point.x - tree.position.x), System.Math.Abs(point.z - tree.position.z));

    [Fact]
    public void SquirrelClimbsDownRunsIdlesClimbsTheMagicTreeAndStopsAtTheEnd()
    {
        s.game.GotoNight();
        var q = s.squirrel;
        Assert.Equal(new[] { "[0] Place at Top", "[0] Run To Bottom", "[0] Idle Squirreltree", "[1] Run ", "[1] Idle", "[2] Run ", "[2] Idle",
            "[3] Run ", "[3] Idle", "[4] Run to Magic Tree", "[4] Idle at Magic Tree", "[4] Run Up Magic Tree" }, q.states.Select(x => x.name));
        // The total path time equals the sum of all state times, which At relies on.
        Near(q.states.Sum(x => x.time), q.totalTime);

        At("[0] Run To Bottom");
        Assert.Equal("jump", q.animator.state);
        Near(0.4f, FromTrunk(q.transform.position, s.squirrelTree));
        At("[1] Idle");
        Assert.Equal("idle", q.animator.state);
        Near(new Vector3(10, 0, 16), q.transform.position);
        At("[4] Run Up Magic Tree");
        Near(0.4f, FromTrunk(q.transform.position, s.magicTree));

        // After the path ends, progress stays at 1 and squirrelTime reads 0; setting it to -1
        // leads back to progress 0 with squirrelTime at 0 again.
        Do("wait 20");
        Assert.Equal(1, q.progress);
        Assert.Equal(0, s.game.squirrelTime);
        s.game.squirrelTime = -1;
        Do("wait 30");
        Assert.Equal(0, q.progress);
        Assert.Equal(0, s.game.squirrelTime);

        // A path that starts at a plain point idles there first.
        s.path.points[0].tree = null;
        s.game.GotoNight();
        At("[0] Idle");
        Near(new Vector3(8, 0, 20), q.transform.position);
    }

    [Fact]
    public void TreeAndTvShowTheirMessagesAndNothingAtDayShowsNone()
    {
        Do("mouse -90 0");
        Assert.Equal(Text("$tv"), Bottom);
        Do("mouse 270 0");
        Assert.Equal("", Bottom);
        Do("mouse -180 0");
        Teleport(8, 17);
        Assert.Equal(Text("$tree"), Bottom);
    }

    [Fact]
    public void MainMessageHidesAfterFiveSecondsUnlessKeptAndFadesRun()
    {
        // The first message is replaced at 3 s; the second is still shown 4.5 s later and gone by
        // 5.1 s, so the timer restarts on each new message.
        s.ui.ShowMainMessage("$tree", Color.white);
        Do("wait 3");
        s.ui.ShowMainMessage("$tv", Color.white);
        Do("wait 4.5");
        Assert.Equal(Text("$tv"), Main);
        Do("wait 0.6");
        Assert.Equal("", Main);
        // Passing false keeps the message past the usual timeout.
        s.ui.ShowMainMessage("$win", Color.white, false);
        Do("wait 6");
        Assert.Equal(Text("$win"), Main);

        // A zero-length fade-to is opaque at once; the 1 s fade-from then falls linearly, halfway
        // at 0.5 s.
        s.ui.FadeTo(Color.white, 0);
        Assert.Equal(1, s.ui.fadeScreen.alpha);
        s.ui.FadeFrom(Color.black, 1);
        Do("wait 0.5");
        Near(0.5f, s.ui.fadeScreen.alpha);
        Do("wait 0.6");
        Assert.Equal(0, s.ui.fadeScreen.alpha);
        // An instant fade-to during a fade-out stays opaque.
        s.ui.FadeFrom(Color.black, 1);
        Do("wait 0.5");
        s.ui.FadeTo(Color.white, 0);
        Do("wait 0.6");
        Assert.Equal(1, s.ui.fadeScreen.alpha);
    }

    [Fact]
    public void PathCountsUpToTheMagicTreeDrawsThickLinesTagsTreesAndPlacesWaypoints()
    {
        var points = s.path.points;
        Near(0.5f, points[1].transform.position.y);
        Near(new Vector3(16, 0.5f, 11), points[3].transform.position);
        for (int i = 1; i <= 2; i++)
        {
            var extra = new GameObject("After" + i).AddComponent<Waypoint>();
            extra.transform.SetParent(s.path.transform, false);
            // Two extra waypoints go past the original ones at x = 20 and x = 25.
            extra.transform.position = new Vector3(15 + 5 * i, 0, 10);
        }
        Do("gizmos");
        Near(s.marker.position, points[3].transform.position);
        points = s.path.GetComponentsInChildren<Waypoint>();
        float length = 0;
        // The expected length stops one segment short of the last point, matching how pathLength
        // is computed.
        for (int i = 0; i < points.Length - 2; i++) length += Vector3.Distance(points[i].transform.position, points[i + 1].transform.position);
        Near(length, s.path.pathLength);
        // Each segment between neighbouring waypoints is drawn as ten lines, which gives the
        // thickness.
        Assert.Equal(10 * (points.Length - 1), Gizmos.lines.Count);

        var model = s.squirrelTree.Find("Model");
        model.tag = model.Find("Model").tag = "Untagged";
        // Opening the menu restores the SquirrelTree tag on the tree's model and on its inner
        // model.
        Do("menu");
        Assert.Equal("SquirrelTree", model.tag);
        Assert.Equal("SquirrelTree", model.Find("Model").tag);
    }

    [Fact]
    public void SpaceTogglesTheSliderWhichScrubsTheSquirrel()
    {
        s.game.GotoNight();
        // Space shows the slider; after 1 s it reads 0.1 and the squirrel's progress follows it.
        Do("key Space", "wait 1");
        float value = s.slider.value;
        Near(0.1f, value);
        Assert.Equal(value, s.squirrel.progress);
        // Pressing Space again leaves the slider value unchanged a second later.
        Do("key Space", "wait 1");
        Assert.Equal(value, s.slider.value);
    }

    [Fact]
    public void RecorderLookingAtTheMagicTreeFacesTheFirstPathPoint()
    {
        var r = s.recorder2.transform;
        // The target is levelled to height 0 before the direction is taken, so only the horizontal
        // facing is compared.
        Near((s.path.points[0].transform.position.withY(0) - r.position).normalized, r.forward);
    }
}
