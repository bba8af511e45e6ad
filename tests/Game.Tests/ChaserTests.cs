/*
 * Drives each chasing enemy type through a timed scenario and asserts what can be observed
 * afterwards: the player's position, which UI objects are active, the Hiding flag, agent speed and
 * destination, sounds and animator triggers. Base builds the shared cast inside each test's
 * World.Load callback and keeps it in static fields, so a test must call it before reading P, Hud,
 * Dead or Msg. Where a random pick matters, the test seeds, draws the value itself and reseeds, so
 * the code under test repeats that draw. Drone_Master is driven by calling its state methods
 * directly instead of waiting on frames.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using V = UnityEngine.Vector3;

namespace Game.Tests;

public class ChaserTests
{
    /// <summary>
    /// Set by Base during each load and read by the helpers and assertions that run after it.
    /// </summary>
    static GameObject P, Dead, Msg;
    static HUD_Manager Hud;
    static Rigidbody Rb => P.GetComponent<Rigidbody>();
    static Hiding H => P.GetComponent<Hiding>();
    static bool Hidden => !H.visible;
    static V X(float x, float z = 0) => new V(x, 0, z);
    static void At(GameObject g, V p) => g.transform.position = p;
    static Transform Pt(V p, Transform parent = null) => World.Obj("Pt", position: p, parent: parent).transform;
    static NavMeshAgent Ag(Component c) => c.GetComponent<NavMeshAgent>();
    static GameObject Off(string n) { var g = World.Obj(n); g.SetActive(false); return g; }
    /// <summary>
    /// Steps at most 500 frames and returns whether or not the condition held, so the assertion
    /// that follows is what reports a timeout.
    /// </summary>
    static void Until(System.Func<bool> f) { for (int i = 0; i < 500 && !f(); i++) Host.Frame(); }

    /// <summary>
    /// Builds the player on layer 8 with a Rigidbody and Hiding, the HUD whose slip flags the
    /// drones read, the respawn screen kept in Dead and the teleport message kept in Msg.
    /// </summary>
    static void Base()
    {
        World.Audio("Enemy Spotted", "Enemy sus");
        P = World.Box("Player", "Player", X(0));
        P.layer = 8;
        P.AddComponent<Rigidbody>();
        P.AddComponent<Hiding>();
        Hud = World.Obj("HUD", "HUDManager").AddComponent<HUD_Manager>();
        Hud.enabled = false;
        Dead = World.Obj("Respawn");
        World.Obj("Canvas", "PopUpCanvas").AddComponent<RespawnUI_Screen>().RespawnScreen = Dead;
        Msg = World.Obj("TeleportMessenger");
        World.Obj("TeleportPopUp_Manager").AddComponent<TeleportMessage>().TeleportMessengerTMP = Msg.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Drone boxes are size 1 and default to trigger colliders; the guard test passes false to get
    /// a solid one.
    /// </summary>
    static T Drone<T>(V at, bool trigger = true) where T : Component
    {
        var g = World.Box("Drone", "Untagged", at, 1, trigger);
        g.AddComponent<NavMeshAgent>();
        return g.AddComponent<T>();
    }

    [Fact]
    public void Type4ChasesThenBinsOrRespawns()
    {
        Type4_EnemyStates d = null;
        GameObject bin = null;
        World.Load("Level4", () => {
            Base();
            d = Drone<Type4_EnemyStates>(X(6));
            d.sightRange = 10; d.whatIsPlayer = 1 << 8;
            d.points = new[] { Pt(X(3)) };
            d.specialPoint = Pt(X(0, -8));
            d.purpleBin = bin = Off("Bin");
        });
        // With the purple slip held, 1.5 s is enough for the drone 6 units away to send the player
        // to the special point at (0, 0, -8), open the bin and hide the player.
        Hud.purpleSlip = true;
        Host.Run(1.5f);
        Assert.Equal(X(0, -8), P.transform.position);
        Assert.True(bin.activeSelf && Msg.activeSelf && Hidden);
        Hud.purpleSlip = false;
        // Without the slip the next catch is expected to respawn: still hidden and no respawn
        // screen after 4.8 s, the screen up 3 s later, with the drone then facing the player
        // within 1 degree.
        Host.Run(4.8f);
        Assert.True(Hidden && !Dead.activeSelf);
        Host.Run(3);
        Assert.True(Dead.activeSelf);
        Assert.True(V.Angle(d.transform.forward, P.transform.position - d.transform.position) < 1);
    }

    [Fact]
    public void Type5LightTrailsAndPlayerIsSent()
    {
        Type5_EnemyStates d = null;
        GameObject l = null;
        World.Load("Level5", () => {
            Base();
            d = Drone<Type5_EnemyStates>(X(0, 5));
            d.sightRange = 8; d.whatIsPlayer = 1 << 8;
            d.points = new Transform[0];
            d.specialPoint = Pt(X(30));
            // The light starts at (6, 5, 13) and after 0.5 s must sit at (4.8, 5, 11.4), a 2-unit
            // step toward the drone's (0, 5) in x and z, with y kept at 5.
            d.motionSenseLight = l = World.Obj("Light", position: new V(6, 5, 13));
        });
        Host.Run(0.5f);
        Assert.Equal(new V(4.8f, 5, 11.4f), l.transform.position);
        Assert.Equal(X(0), P.transform.position);
        // The player is 5 units from the drone, inside sight range 8; giving it a velocity gets it
        // sent to the special point at x = 30 within one frame.
        Rb.velocity = X(-1);
        Host.Frame();
        Assert.Equal(X(30), P.transform.position);
        Assert.True(Msg.activeSelf && Hidden);
        Rb.velocity = X(0);
        // The hidden spell must outlast 2.9 s; 0.2 s later the player is placed 0.5 units from the
        // drone and is sent again.
        Host.Run(2.9f);
        Assert.True(Hidden);
        Host.Run(0.2f);
        At(P, X(0, 4.5f));
        Host.Frame();
        Assert.Equal(X(30), P.transform.position);
    }

    [Fact]
    public void Type6WaitsThenChasesAndRespawns()
    {
        Type6_EnemyStates d = null;
        // timeLeft = 1 is the wait: at 0.5 s the drone is still at its start and the player beside
        // it has not been respawned.
        World.Load("Level3", () => { Base(); d = Drone<Type6_EnemyStates>(X(0, 0.5f)); d.timeLeft = 1; });
        Host.Run(0.5f);
        Assert.Equal(X(0, 0.5f), d.transform.position);
        Assert.False(Dead.activeSelf);
        At(P, X(0, 10));
        Host.Run(0.6f);
        // After the wait the agent speed follows the player's velocity: 3 when standing, then 4
        // and 9 for the two velocities set below.
        Assert.Equal(3f, Ag(d).speed);
        Rb.velocity = X(-5);
        Host.Frame();
        Assert.Equal(4f, Ag(d).speed);
        Rb.velocity = X(1);
        Host.Frame();
        Assert.Equal(9f, Ag(d).speed);
        Host.Run(2);
        Assert.True(Dead.activeSelf);
    }

    [Fact]
    public void JumboDroneTauntsChasesAndStops()
    {
        JD_GG_EnemyStates d = null;
        GameObject up = null, eyes = null, smoke = null, hud = null;
        World.Load("Level5", () => {
            Base();
            At(P, X(0, 30));
            up = World.Obj("MMap Upper");
            World.Obj("MMap Lower");
            // Trigger box tagged JumboStop, halfway between the drone at the origin and the player
            // at z = 30.
            World.Box("Stop", "JumboStop", X(0, 15), 2, true);
            d = World.Box("JD", "Untagged", X(0), 1, true).AddComponent<JD_GG_EnemyStates>();
            d.timeLeft = 3;
            d.jumboDroneEyes = eyes = Off("Eyes"); d.chaseTrail = Off("Trail"); d.smoke = smoke = Off("Smoke");
            d.smackTalkHUD = hud = Off("Talk"); d.LittleBuddy = World.Obj("Buddy");
            d.smackTalkinHUD = hud.AddComponent<TextMeshProUGUI>();
        });
        var t = d.smackTalkinHUD;
        // With timeLeft = 3: by 0.9 s the taunt HUD is up, the upper minimap hidden and the lower
        // one gone; by 2.0 s eyes and trail are on with empty text and the drone unmoved; by 3.1 s
        // text has appeared.
        Host.Run(0.9f);
        Assert.True(hud.activeSelf && !up.activeSelf && !GameObject.Find("MMap Lower") && !eyes.activeSelf);
        Host.Run(1.1f);
        Assert.True(eyes.activeSelf && d.chaseTrail.activeSelf && t.text == "");
        Assert.Equal(X(0), d.transform.position);
        Host.Run(1.1f);
        Assert.NotEqual("", t.text);
        // After the smoke shows and 2.5 s pass, the six lines are expected in order, one every 5
        // s; 5 s after the last one the HUD is hidden.
        Until(() => smoke.activeSelf);
        Host.Run(2.5f);
        foreach (var m in new[] { "Battery low", "Remote Charging...", "Historically Outstanding Warehouses, legal--",
            "I want leave too", "Don't reveal what's inside", "Battery low: Remote Charging..." })
        {
            Assert.Equal(m, t.text);
            Host.Run(5);
        }
        Host.Run(5);
        Assert.False(hud.activeSelf);
        // LittleBuddy must end at the drone's scale, and a touch at the drone's position still
        // respawns.
        Assert.Equal(d.transform.localScale, d.LittleBuddy.transform.localScale);
        At(P, d.transform.position);
        Host.Frame();
        Assert.True(Dead.activeSelf);
    }

    [Fact]
    public void DroneMasterCarriesTeleportsRespawns()
    {
        Drone_Master d = null;
        GameObject ui = null;
        World.Load("Level2", () => {
            Base();
            P.AddComponent<Player_Evade_Control>();
            d = Drone<Drone_Master>(X(0));
            d.E_To_Evade_UI = ui = World.Obj("E");
            d.points = new[] { Pt(X(5)) };
            d.specialPoint = Pt(X(0, 30));
            d.carryPosition = Pt(new V(0, 2, 0), d.transform);
            Ag(d).speed = 30;
        });
        // E_To_Evade_UI is hidden after one frame. From here the state methods are called by hand,
        // so each check or carry step reads the Hiding and evade flags set just before it.
        Host.Frame();
        Assert.False(ui.activeSelf);
        // A hidden player is not chased: the visibility check sends the agent to the only patrol
        // point, at x = 5.
        H.visible = false;
        d.SightRange_VisibleCheck();
        Assert.Equal(X(5), Ag(d).destination);
        H.visible = true;
        d.CarryState();
        // CarryProcess runs once per frame; five frames must bring the player onto carryPosition,
        // parented to it, with the evade prompt shown.
        for (int i = 0; i < 5; i++) { Host.Frame(); d.CarryProcess(); }
        Assert.Same(d.carryPosition, P.transform.parent);
        Assert.True(d.carryPosition.position == P.transform.position && ui.activeSelf);
        var ev = P.GetComponent<Player_Evade_Control>();
        ev.evade = true;
        // With evade set, one check plus one process step must unparent the player and hide the
        // prompt.
        d.SightRange_VisibleCheck(); d.CarryProcess();
        Assert.True(P.transform.parent == null && !ui.activeSelf); // got loose
        ev.evade = false;
        d.SightRange_VisibleCheck(); d.CarryState();
        // At agent speed 30 the second carry covers the 30 units to the special point within 1 s;
        // the process step then drops the player, hidden, beyond z = 28.
        Host.Run(1);
        d.CarryProcess();
        Assert.True(P.transform.parent == null && Hidden && P.transform.position.z > 28 && !ui.activeSelf);
        var pts = new[] { d.points[0], d.specialPoint };
        // Seed 1 predicts k; with index 1 - k passed in, TeleportState must place the player on
        // pts[k] and show the message.
        Host.Seed(1);
        int k = Random.Range(0, 2);
        Host.Seed(1);
        d.TeleportState(pts, 1 - k);
        Assert.True(pts[k].position == P.transform.position && Msg.activeSelf);
        d.RespawnGameState();
        Assert.True(Dead.activeSelf);
    }

    [Fact]
    public void GuardSpotsChasesSearchesAndCatches()
    {
        HumanChaserController c = null;
        Light l = null;
        GameObject w = null;
        Transform[] pt = null;
        World.Load("Level1", () => {
            Base();
            At(P, X(0, 20));
            var grp = World.Obj("Guards").transform;
            var L = World.Obj("lPoints", parent: grp).transform;
            // pt[0] is the lPoints parent itself, and pt[1] and pt[2] are its children at x = -3
            // and 3; the seeded Random.Range(1, 3) below predicts which child the guard patrols to
            // first.
            pt = new[] { L, Pt(X(-3), L), Pt(X(3), L) };
            var f = Drone<EnemyFOV>(X(0), false);
            f.transform.SetParent(grp);
            // View radius 10 and angle 90, with targets on layer 8 and obstructions on layer 9,
            // which is why the wall gets layer 9.
            f.viewRadius = 10; f.viewAngle = 90; f.targetMask = 1 << 8; f.obstructionMask = 1 << 9;
            c = f.gameObject.AddComponent<HumanChaserController>();
            f.gameObject.AddComponent<Animator>();
            l = World.Obj("Light", parent: f.transform).AddComponent<Light>();
            w = World.Box("Wall", "Untagged", X(50), 4);
            w.layer = 9;
        });
        Host.Seed(3);
        int i = Random.Range(1, 3);
        Host.Seed(3);
        var ag = Ag(c);
        var an = c.GetComponent<Animator>();
        var G = c.transform;
        Host.Run(0.4f);
        Assert.Equal(pt[i].position, ag.destination);
        // While patrolling the light must be yellow, with range 15 and spot angle 92.
        Assert.True(l.range == 15 && l.spotAngle == 92 && l.color == Color.yellow);
        // The wall sits at +3 in z from the guard, between it and the player at +6, so the blocked
        // view keeps the light yellow.
        At(w, G.position + X(0, 3));
        At(P, G.position + X(0, 6));
        Host.Run(0.4f);
        Assert.Equal(Color.yellow, l.color);
        At(w, X(50));
        Until(() => World.Playing("Enemy Spotted"));
        Assert.True(l.color == Color.red && an.triggers.Contains("suprise"));
        // Chase speed must be 3.5 at 0.9 s after the sighting and 5.25 by 1.1 s, with the
        // destination on the player.
        Host.Run(0.9f);
        Assert.Equal(3.5f, ag.speed);
        Host.Run(0.2f);
        Assert.True(ag.speed == 5.25f && ag.destination == P.transform.position);
        // At offset (4, 1) from the guard the player must draw the suspicious state: the sus
        // sound, an orange light and the destination still on the player.
        At(P, G.position + X(4, 1));
        Host.Run(0.5f);
        Assert.True(World.Playing("Enemy sus") && ag.destination == P.transform.position);
        Assert.Equal(new Color(0.9f, 0.5f, 0), l.color);
        At(P, X(0, 100));
        // Losing the player at z = 100 starts the look-around: forward first, left by 0.75 s,
        // right by 1.05 s, over by 1.75 s with a patrol to child 1 or 2.
        Until(() => c.isLookingAround);
        Assert.Contains("lookAround", an.triggers);
        Assert.Equal(V.forward, c.newLookDirection);
        Host.Run(0.75f);
        Assert.Equal(V.left, l.transform.forward);
        Host.Run(0.3f);
        Assert.Equal(V.right, c.newLookDirection);
        Host.Run(0.7f);
        Assert.False(c.isLookingAround);
        Assert.Contains(ag.destination, new[] { pt[1].position, pt[2].position });
        // At 0.8 units the guard catches the player within one frame and the respawn screen shows.
        At(P, G.position + X(0, 0.8f));
        Host.Frame();
        Assert.True(Dead.activeSelf);
    }
}
