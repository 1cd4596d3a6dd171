/*
 * Plays the balloon, the mine and the cable car through scripted input and checks their
 * transforms, fields, animator flags and the text log. The first three tests ride each one end to
 * end through Do commands. The last three set a component's fields, advance one tick with Step,
 * and compare the result with values worked out from those fields. Mine and Island set the
 * starting state, and Count reads the log.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameState;

// The hot air balloon, the mine (map triggers, door, wagon, crane) and the cable car.
public class RideTests : HostTest
{
    private void Mine(Vector3 at) { Island(s => { s.map = Game.Map.mine; s.playerPosition = at; }); }
    /// <summary>
    /// Regex.Escape makes brackets in lines such as "[achievement] HOT_AIR_BALLOON" match
    /// literally, so a result of 1 means the line was logged exactly once.
    /// </summary>
    private int Count(string text) { return Regex.Matches(Out, Regex.Escape(text)).Count; }
    private Transform Player { get { return Game.player.transform; } }

    /// <summary>
    /// Without the meetAtPilgrimPeak quest, the balloon is referenced but GameObject.Find skips it
    /// because it is inactive. With the quest, the boarded player rides parented to it, climbs on
    /// Jump, drifts with movement and sinks after 10 idle seconds. Its rigidbody sleeps only while
    /// the menu is open.
    /// </summary>
    [Fact]
    public void Balloon_ShowsAfterPilgrimPeak_FliesOnInput_SleepsInMenus_LandsAtSpawn_AndKeepsItsPosition()
    {
        Island();
        Assert.Null(GameObject.Find("HotAirBalloon"));
        Assert.NotNull(Game.refs.hotAirBalloon);

        Island(s => { s.quests.Add(new QuestState(Quest.Id.meetAtPilgrimPeak, true)); s.playerPosition = new Vector3(-25, 0, -19); });
        var balloon = Game.refs.hotAirBalloon;
        Do("walkto HotAirBalloon 5", "press Action", "wait 1");
        Assert.Contains("[notification] Hold Space to fly up, press Q to land", Out);
        Assert.Equal(balloon.transform, Player.parent);
        Do("hold Jump 3");
        var high = balloon.transform.position;
        Assert.True(high.y > 2 && Player.position.y > high.y);
        Do("move 1 0 3");
        Assert.True(balloon.transform.position.x > high.x + 1);
        Do("wait 10");
        Assert.True(balloon.transform.position.y < high.y - 1);
        Do("press Menu", "wait 0.1");
        Assert.True(balloon.rb.IsSleeping());
        Do("press Menu", "wait 0.1");
        Assert.False(balloon.rb.IsSleeping());

        // There are two landings, the second from (-25, 12, -30). The camp fire notice and the
        // achievement must each appear once across both, and that spot must survive a reload of
        // slot 1.
        Do("press Clear", "wait 0.5");
        Assert.Null(Player.parent);
        Assert.True(Vector3.Distance(balloon.spawn.position, Player.position) < 0.5f);
        Do("walkto HotAirBalloon 5", "press Action", "wait 0.5");
        balloon.transform.position = new Vector3(-25, 12, -30);
        Do("wait 0.1", "press Clear", "wait 0.5");
        Assert.Equal(1, Count("[notification] You can now call the balloon from any camp fire"));
        Assert.Equal(1, Count("[achievement] HOT_AIR_BALLOON"));

        Do("press Menu", "click MainMenu", "wait 3", "click Play", "click Slot1", "wait 3");
        Assert.True(Vector3.Distance(new Vector3(-25, 12, -30), Game.refs.hotAirBalloon.transform.position) < 0.5f);
    }

    [Fact]
    public void Mine_TriggersLoadTheOtherMap_DoorOpensForTheWagon_WagonRidesToItsEnd_CraneIsDriven()
    {
        Island(s => s.playerPosition = new Vector3(-100, 0, 105));
        Do("move 0 1 2", "wait 3");
        Assert.Equal("Mine", SceneManager.GetActiveScene().name);
        // Spaces are stripped so that the check matches compact and pretty-printed JSON alike.
        Assert.Contains("\"map\":1", Game.state.ReadSlot("slot1").Replace(" ", ""));
        Do("move 0 -1 4", "wait 3");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        Mine(new Vector3(-95, 0, 108));

        var wagon = Object.FindObjectOfType<MineWagon>();
        var door = GameObject.Find("MineDoor").GetComponent<Animator>();
        Do("walkto MineWagon 20", "press Action");
        Assert.Equal(wagon.transform, Player.parent);
        Do("hold Jump 3");
        // Three seconds of Jump cannot take the wagon past half its top speed plus one push,
        // because pushes stop once the speed passes maxSpeed / 2.
        Assert.True(wagon.speed <= wagon.maxSpeed / 2 + wagon.strength);
        bool opened = false;
        // Polls in 0.05 s steps for at most 600 steps (30 s) until the player leaves the wagon.
        // The loop records whether the door's "open" flag was set at any step. The door must close
        // again by the end, and the player must land within 1.5 units of the spline's second node.
        for (int i = 0; i < 600 && Player.parent; i++) { Do("wait 0.05"); opened |= door.GetBool("open"); }
        Assert.True(opened);
        Assert.False(door.GetBool("open"));
        Assert.Null(Player.parent);
        Assert.True(Vector3.Distance(wagon.spline.transform.TransformPoint(wagon.spline.nodes[1].position), Player.position) < 1.5f);

        var crane = Object.FindObjectOfType<MineCrane>();
        Do("walkto MineCrane 30", "press Action", "wait 1");
        Assert.Equal(crane.seat, Player.parent);
        Do("move 1 0 1", "move 0 -1 1", "hold Jump 0.5");
        // The cable follows the hook by the rule shown in the clamp test, scale = 1 + 2.25 × (-0.4
        // - hook y). A hook at -1.4 therefore gives 1 + 2.25 × 1 = 3.25.
        Assert.Equal(65f, crane.boom.transform.localEulerAngles.y, 0);
        Assert.Equal(-1.4f, crane.hook.transform.localPosition.y, 1);
        Assert.Equal(3.25f, crane.cable.transform.localScale.y, 2);
        Assert.True(crane.troley.transform.localPosition.x < 0);
        Do("press Clear", "wait 0.5");
        Assert.True(Vector3.Distance(crane.spawn.position, Player.position) < 0.5f);
    }

    /// <summary>
    /// The cabin z positions sum to -50, so the two cabins mirror each other, and the wheel volume
    /// is |speed| / 1.4. After about 22 s, progress reaches 1, cabin 2 has closed then opened, and
    /// the sound is silent. Cabin 1 later closes again and progress falls below 1 for the ride
    /// back.
    /// </summary>
    [Fact]
    public void CableCar_OnceFixed_ClosesRidesAcrossOpensWaitsAndRidesBack()
    {
        Island(s => s.quests.Add(new QuestState(Quest.Id.fixCableCar, true)));
        var station = Object.FindObjectOfType<CableCarStation>();
        var pylon = Object.FindObjectOfType<CableCarPylon>();
        Do("wait 0.1");
        Assert.Equal(new[] { "Close" }, station.cabin1Animator.triggerLog);
        Do("wait 11");
        Assert.InRange(station.progress, 0.3f, 0.7f);
        Assert.Equal(-50f, station.cabin1.transform.localPosition.z + station.cabin2.transform.localPosition.z, 1);
        Assert.True(station.cabin1.transform.localPosition.z < -15f);
        Assert.NotEqual(Quaternion.identity, pylon.bigWheel.transform.rotation);
        Assert.Equal(Mathf.Abs(station.speed) / 1.4f, pylon.wheelsSound.volume, 3);
        Do("wait 11");
        Assert.Equal(1f, station.progress);
        Assert.Equal(new[] { "Close", "Open" }, station.cabin2Animator.triggerLog);
        Assert.Equal(0f, pylon.wheelsSound.volume);
        Do("wait 5");
        Assert.Equal(2, station.cabin1Animator.triggerLog.Count);
        Do("wait 3");
        Assert.Equal("Close", station.cabin1Animator.triggerLog.Last());
        Assert.True(station.progress < 1f);
    }

    // Rules: wagon speed, crane clamps and trolley flip, cable car speed from progress.
    private void Step(string input = null)
    {
        // Holds the input for a single 0.02 s wait and then releases it, so each rule check covers
        // one tick.
        if (input != null) Game.inputs.Perform(input);
        Do("wait 0.02");
        if (input != null) Game.inputs.Release(input);
    }

    /// <summary>
    /// With friction 0.1 and strength 1, each tick adds the slope, adds a push only below maxSpeed
    /// / 2 = 2, then scales the sum by 0.9. From 1 with Jump this gives (1 + 1 + slope) × 0.9. From
    /// 2.5 the push is skipped, giving (2.5 + slope) × 0.9.
    /// </summary>
    [Fact]
    public void MineWagon_PushesBelowHalfSpeed_SlopePulls_FrictionSlows_SpeedIsClamped_RideEndsPastTheSpline()
    {
        Mine(new Vector3(-100, 0, 104));
        var w = Object.FindObjectOfType<MineWagon>();
        // running is private, so it is set through Make.Set and read back by reflection at the
        // end.
        Make.Set(w, "running", true);
        w.friction = 0.1f; w.strength = 1f; w.maxSpeed = 4f; w.gravity = 1f; w.progress = 5f;
        Step();
        Assert.True(w.slope > 0);
        float slope = w.slope;
        w.speed = 0;
        Step();
        Assert.Equal(slope * 0.9f, w.speed, 4);
        w.speed = 1;
        slope = w.slope;
        Step("Jump");
        Assert.Equal((2 + slope) * 0.9f, w.speed, 4);
        w.speed = 2.5f;
        slope = w.slope;
        Step("Jump");
        Assert.Equal((2.5f + slope) * 0.9f, w.speed, 4);
        // 100 is cut to exactly maxSpeed, 4. Progress 0.001 short of the spline's length then runs
        // past the end, which zeroes speed and clears running.
        w.speed = 100;
        Step();
        Assert.Equal(4f, w.speed);
        w.progress = w.spline.Length - 0.001f;
        Step();
        Assert.Equal(0f, w.speed);
        Assert.False((bool)typeof(MineWagon).GetField("running", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(w));
    }

    /// <summary>
    /// The hook clamps between -0.4 and -2.8 while the cable scale goes from 1 to 6.4, which is
    /// 2.25 scale per unit of drop. The first full Jump hold drives the trolley to troleyEndLimit
    /// and sets moveTroleyDir. The second hold flips it back to troleyStartLimit.
    /// </summary>
    [Fact]
    public void MineCrane_ClampsBoomHookAndTrolley_EachJumpPressFlipsTheTrolley()
    {
        Mine(new Vector3(-100, 0, 104));
        var c = Object.FindObjectOfType<MineCrane>();
        c.active = true;
        Game.player.controller.freeze = true;
        Do("move -1 0 5");
        Assert.Equal(c.boomMinRotation, c.boom.transform.localEulerAngles.y, 3);
        Do("move 1 0 5");
        Assert.Equal(c.boomMaxRotation, c.boom.transform.localEulerAngles.y, 3);
        Do("move 0 1 1");
        Assert.Equal(-0.4f, c.hook.transform.localPosition.y, 4);
        Assert.Equal(1f, c.cable.transform.localScale.y, 4);
        Do("move 0 -1 5");
        Assert.Equal(-2.8f, c.hook.transform.localPosition.y, 4);
        Assert.Equal(6.4f, c.cable.transform.localScale.y, 4);
        Do("hold Jump 6");
        Assert.True(c.moveTroleyDir);
        Assert.Equal(c.troleyEndLimit.localPosition.x, c.troley.transform.localPosition.x);
        Do("hold Jump 6");
        Assert.False(c.moveTroleyDir);
        Assert.Equal(c.troleyStartLimit.localPosition.x, c.troley.transform.localPosition.x);
    }

    /// <summary>
    /// Speed is -200 times the change in progress over one Step, so 0.5 to 0.6 gives -20 and 0.6 to
    /// 1.3 gives -140. The -140 comes from the unclamped 1.3 even though progress is then held at
    /// 1. With progress resting at 1, the next tick gives 0.
    /// </summary>
    [Fact]
    public void CableCarStation_SpeedIsTheProgressStep_AndZeroAtRestAtTheEnds()
    {
        Island();
        var station = Object.FindObjectOfType<CableCarStation>();
        station.progress = 0.5f;
        Step();
        Assert.Equal(-100f, station.speed, 2);
        station.progress = 0.6f;
        Step();
        Assert.Equal(-20f, station.speed, 2);
        station.progress = 1.3f;
        Step();
        Assert.Equal(-140f, station.speed, 2);
        Assert.Equal(1f, station.progress);
        Step();
        Assert.Equal(0f, station.speed, 2);
    }
}
