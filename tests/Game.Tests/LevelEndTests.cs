/*
 * Tests objective display, the teleport message, the mini-map, end-of-level scoring, key spawning
 * and the two level-ending trucks. Objects are placed as boxes at chosen x positions, and Enter
 * steps a player out of and into a trigger across two frames to produce a clean entry. Off creates
 * disabled behaviours so their fields can be set by hand without their own updates running. Most
 * checks compare active flags, text, audio playback, positions, Time.timeScale, cursor state and
 * the active scene name.
 */
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

public class LevelEndTests
{
    static Vector3 V(float x, float y = 0, float z = 0) => new Vector3(x, y, z);

    /// <summary>
    /// The component is disabled so its Update never runs and only values the test writes are read.
    /// </summary>
    static T Off<T>() where T : Behaviour
    {
        T c = World.Obj(typeof(T).Name).AddComponent<T>();
        c.enabled = false;
        return c;
    }

    // out of every trigger for a frame, then in at `at` for a frame
    static void Enter(GameObject g, Vector3 at)
    {
        g.transform.position = V(100); Host.Frame();
        g.transform.position = at; Host.Frame();
    }

    /// <summary>
    /// The player starts at x = 10, outside the 4-unit truck trigger at the origin, so nothing
    /// fires until Enter moves it in.
    /// </summary>
    static CharacterController Truck(out GameObject player)
    {
        player = World.Box("Player", "Player", V(10));
        var cc = World.Obj("Truck").AddComponent<CharacterController>();
        cc.isTrigger = true; cc.size = V(4, 4, 4);
        return cc;
    }

    [Fact]
    public void ObjectivesShowOnFirstEntryThenWhileShowObjHeld()
    {
        GameObject p = null, drone = null;
        World.Load("Level1", () =>
        {
            // The objectives trigger is size 2 at the origin, so the drone already inside it from
            // the start shows nothing, because only the player counts.
            World.Box("Objectives", "Untagged", V(0), 2, true).AddComponent<ObjectivesDisplay>();
            p = World.Box("Player", "Player", V(10));
            drone = World.Box("Drone", "Untagged", V(0));
        });
        Host.Frame();
        Assert.Empty(Host.Labels);
        drone.transform.position = V(50); // leaves before the player's first entry
        Enter(p, V(0));
        // The first player entry shows exactly one label, holding the drone warning.
        Assert.Contains("• Those drones look dangerous...", Assert.Single(Host.Labels));
        p.transform.position = V(10); Host.Frame();
        Assert.Empty(Host.Labels);
        // A second entry alone shows nothing; after the first entry the list returns only while
        // ShowObj is held inside the trigger.
        Enter(p, V(0));
        Assert.Empty(Host.Labels);
        Host.PressButton("ShowObj"); Host.Frame();
        Assert.Single(Host.Labels);
        Host.ReleaseButton("ShowObj"); Host.Frame();
        Assert.Empty(Host.Labels);
    }

    [Fact]
    public void TeleportMessageShowsAStringForItsScaledTime()
    {
        TeleportMessage tm = null;
        GameObject msg = null;
        World.Load("Level1", () =>
        {
            tm = World.Obj("TeleportPopUp_Manager").AddComponent<TeleportMessage>();
            msg = World.Obj("TeleportMessenger");
            tm.TeleportMessengerTMP = msg.AddComponent<TextMeshProUGUI>();
        });
        Host.Frame();
        Assert.False(msg.activeSelf);
        tm.TeleportMessagePopUp();
        Assert.True(msg.activeSelf);
        Assert.Contains(tm.TeleportMessengerTMP.text, tm.TeleportStrings);
        // At half time scale, 9.8 s of running is 4.9 s of scaled time and 10.2 s is 5.1 s, so the
        // message is hidden and its text cleared after about five scaled seconds.
        Time.timeScale = 0.5f; Host.Run(9.8f);
        Assert.True(msg.activeSelf);
        Host.Run(0.4f);
        Assert.True(!msg.activeSelf && tm.TeleportMessengerTMP.text == "");
    }

    [Fact]
    public void MiniMapFollowsPlayerAndTriggerSwapsMaps()
    {
        GameObject cam = null, p = null, m1 = null, m2 = null;
        World.Load("Level1", () =>
        {
            p = World.Box("Player", "Player", V(3, 2, 4));
            cam = World.Obj("MapCam", position: V(0, 50));
            cam.AddComponent<MiniMap>().player = p.transform;
            var t = World.Box("Stairs", "Untagged", V(0), 1, true).AddComponent<MiniMapTrigger>();
            t.miniMap = m1 = World.Obj("MiniMap");
            (t.miniMap2 = m2 = World.Obj("MiniMap2")).SetActive(false);
        });
        Host.Frame();
        // The camera takes the player's x and z but keeps its own height of 50.
        Assert.Equal(V(3, 50, 4), cam.transform.position);
        // The load set MiniMap active and MiniMap2 inactive, yet after the first frame the second
        // map is showing, with the player nowhere near the trigger.
        Assert.True(m2.activeSelf && !m1.activeSelf);
        for (int i = 1; i <= 3; i++)
        {
            Enter(p, V(0));
            // Each entry swaps the two maps, so the first map is active on odd entries (1 and 3)
            // and the second on entry 2.
            Assert.True(m1.activeSelf == i % 2 > 0 && m2.activeSelf != m1.activeSelf);
        }
    }

    [Fact]
    public void EndScoreCountsCargoThenAddsTruckBonus()
    {
        EndScore es = null;
        GameObject box = null;
        World.Load("Level1", () =>
        {
            box = World.Box("Player", "Player", V(0));
            es = box.AddComponent<EndScore>();
            es.endScoreText = World.Obj("Score").AddComponent<Text>();
            // Damage and Timer are disabled so the 20 damage, the fragile flag and the 20 s
            // remaining stay as written.
            es.damage = Off<Damage>(); es.damage.currentDamage = 20; es.damage.isFragile = true;
            es.timer = Off<Timer>(); es.timer.timeRemaining = 20;
            // Three cargo boxes sit on the player at x = 0 and eight at x = 10, which gives a
            // score of 3000 after the first frame.
            for (int i = 0; i < 11; i++) World.Box("Cargo", "collectable", V(i < 3 ? 0 : 10), 1, true);
            World.Box("Truck", "Truck", V(20), 1, true);
        });
        Host.Frame();
        Assert.Equal(3000f, es.score);
        box.transform.position = V(10); Host.Frame();
        // All 11 cargo are counted, but the score is 10000, not 11 × 1000.
        Assert.Equal((11, 10000f), (es.Cargo, es.score));
        // Collected cargo is destroyed, so no collectable-tagged object is left.
        Assert.Empty(GameObject.FindGameObjectsWithTag("collectable"));
        box.transform.position = V(20); Host.Frame();
        // (20000 - 100 * 20 + 60 * 20) * 3
        Assert.Equal("Score: 57600.0 points", es.endScoreText.text);
        box.transform.position = V(0); Host.Frame();
        box.transform.position = V(20); Host.Frame();
        Assert.Equal(57600f, es.score); // entering again adds nothing
    }

    [Fact]
    public void KeySpawnerPutsOneKeyAtARandomPointAndRemovesThem()
    {
        var pts = new GameObject[4];
        World.Load("Level1", () =>
        {
            for (int i = 0; i < 4; i++) pts[i] = World.Obj("Point", "KeySpawnPoint", V(10 * i));
            World.Obj("KeySpawner").AddComponent<KeySpawnerScript>().Key = Host.Prefab("Key");
        });
        // Seeding 5 and drawing Range(0, 4) predicts the spawner's own draw, which repeats once
        // the same seed is set again before its frame.
        Host.Seed(5);
        int n = Random.Range(0, 4);
        Host.Seed(5); Host.Frame();
        Assert.Equal(V(10 * n), GameObject.Find("Key(Clone)").transform.position);
        // Every spawn point is destroyed once the key is placed, and Unity's == null reports
        // destroyed objects as null.
        Assert.All(pts, p => Assert.True(p == null));
    }

    [Theory]
    [InlineData("Level1", "Level2")]
    [InlineData("Level5", "Level5")]
    public void TruckWinNeedsKeyThenLeavesWinsAndMovesOn(string level, string after)
    {
        GameObject p = null, fake = null, win = null;
        HUD_Manager hud = null;
        Truck_Win tw = null;
        CinemachineFreeLook cam = null;
        World.Load(level, () =>
        {
            World.Audio("Truck", "RocketLaunch", "WinSong");
            hud = World.Obj("HUD", "HUDManager").AddComponent<HUD_Manager>();
            hud.keyText = (hud.keyTextObj = World.Obj("KeyText")).AddComponent<TextMeshProUGUI>();
            (hud.winTextObj = World.Obj("WinText")).AddComponent<Image>();
            hud.endScoreTextObj = World.Obj("EndScore");
            hud.fragileWarningObj = World.Obj("Fragile");
            hud.damage = Off<Damage>();
            cam = World.Obj("Cam", "MainCamera").AddComponent<CinemachineFreeLook>();
            CharacterController cc = Truck(out p);
            tw = cc.gameObject.AddComponent<Truck_Win>();
            tw.truck = cc; tw.NextLevel = "Level2"; tw.Leaving = V(0, 0, 1);
            tw.fakeBox = fake = World.Obj("Fake");
            (tw.winText = win = World.Obj("Win")).SetActive(false);
            tw.newTransform = World.Obj("Follow").transform;
        });
        Host.Frame();
        Assert.False(fake.activeSelf);
        // Without the key, the player stays, the fake box stays hidden, no truck sound plays and a
        // message is logged.
        Enter(p, V(0));
        Assert.True(p.activeSelf && !fake.activeSelf && !World.Playing("Truck"));
        Assert.Contains("you made it here at last", Host.Log);
        // A win truck with no key still shows the win text and plays both win sounds.
        tw.winTruck = true; Enter(p, V(0));
        Assert.True(win.activeSelf && World.Playing("RocketLaunch") && World.Playing("WinSong"));

        tw.winTruck = false; hud.keyFound = true;
        Cursor.lockState = CursorLockMode.Locked; Cursor.visible = false;
        Enter(p, V(0));
        // With the key, the player is hidden in favour of the fake box and the truck sound plays.
        Assert.True(!p.activeSelf && fake.activeSelf && World.Playing("Truck"));
        Host.Frame();
        // The truck moves by Leaving once per frame: once on the entry frame and once more here,
        // reaching z = 2.
        Assert.Equal(V(0, 0, 2), tw.transform.position);
        Assert.True(cam.Follow == tw.newTransform && cam.LookAt == tw.newTransform);
        // The HUD win screen appears between 4.8 and 5.1 s after leaving, and it stops time and
        // frees the cursor.
        Host.Run(4.8f);
        Assert.False(hud.winTextObj.activeSelf);
        Host.Run(0.3f);
        Assert.True(hud.winTextObj.activeSelf && hud.endScoreTextObj.activeSelf);
        Assert.Equal((0f, CursorLockMode.None, true), (Time.timeScale, Cursor.lockState, Cursor.visible));
        // Frame(119) is one 119-second frame; the scene is still the same, and changes only after
        // another 1.1 s.
        Host.Frame(119); Assert.Equal(level, SceneManager.GetActiveScene().name);
        Host.Frame(1.1f);
        // Level1 moves on to Level2, but Level5 stays Level5 although NextLevel is "Level2".
        Assert.Equal(after, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NextLevelTruckLeavesAndLoadsNextLevelUnlessWinTruck()
    {
        GameObject p = null, fake = null, win = null;
        NextLevelTruck nt = null;
        World.Load("Level1", () =>
        {
            CharacterController cc = Truck(out p);
            nt = cc.gameObject.AddComponent<NextLevelTruck>();
            nt.truck = cc; nt.NextLevel = "Level2"; nt.winTruck = true;
            (nt.fakeBox = fake = World.Obj("Fake")).SetActive(false);
            nt.winText = win = World.Obj("Win");
        });
        Host.Frame();
        Assert.False(win.activeSelf);
        // LoadWinText shows the win text directly, without a frame.
        nt.LoadWinText(); Assert.True(win.activeSelf);
        Enter(p, V(0));
        Assert.True(!p.activeSelf && fake.activeSelf && nt);
        // A win truck hides the player, shows the fake box, moves by (1, 1, 1) and is not
        // destroyed.
        Assert.Equal(V(1, 1, 1), nt.transform.position);

        // p is reactivated and entered at the truck's new position so that the trigger fires
        // again.
        nt.winTruck = false; p.SetActive(true); Enter(p, V(1, 1, 1));
        Assert.Equal(V(2, 2, 2), nt.transform.position);
        // After the second entry the truck moves another (1, 1, 1), and the next level loads
        // between 4.9 and 5.1 s.
        Host.Run(4.9f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name); // the truck leaves first
        Host.Run(0.2f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }
}
