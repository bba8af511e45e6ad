/*
 * Tests player movement, pickups, damage and related controls. Tap presses a key for one frame and
 * releases it, and At moves a component's object and runs a frame so that trigger contacts
 * register. Tests set Rigidbody velocities, axes and seeds by hand, then check the velocities,
 * damage values, audio, flags and logs that follow.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class PlayerTests
{
    static Vector3 V(float x, float y = 0, float z = 0) => new Vector3(x, y, z);
    /// <summary>
    /// The release is set only after the frame, so the key counts as held for exactly that frame.
    /// </summary>
    static void Tap(KeyCode k) { Host.Press(k); Host.Frame(); Host.Release(k); }
    /// <summary>
    /// Moving then stepping a frame makes trigger entries and exits at the new spot take effect
    /// before the next assertion.
    /// </summary>
    static void At(Component c, float x, float y = 0) { c.transform.position = V(x, y); Host.Frame(); }

    [Fact]
    public void V2MovesOnGroundAlongCameraJumpsAndLands()
    {
        Player_Movement_V2 m = null;
        World.Load("Level1", () =>
        {
            World.Audio("Jumping", "Jumping2", "SoftLanding2", "SoftLanding", "Boing");
            m = World.Box("Player", "Player", V(0, 5)).AddComponent<Player_Movement_V2>();
            m.gameObject.AddComponent<Rigidbody>();
            m.cam = World.Obj("Cam").AddComponent<Camera>();
            m.cam.transform.eulerAngles = V(0, 90);
            // Only layer 8 counts as ground, and the floor box (size 100 centred at y = −50) has
            // its top at y = 0.
            m.groundMask = 1 << 8;
            World.Box("Floor", "Ground", V(0, -50), 100).layer = 8;
            World.Box("Soft", "Soft", V(0, 20));
            World.Box("Spring", "Spring", V(0, 40));
        });
        Rigidbody rb = m.GetComponent<Rigidbody>();
        Host.SetAxis("Vertical", 1);
        Tap(KeyCode.Space);
        Assert.Equal(Vector3.zero, rb.velocity); // in the air, ground 5 below
        At(m, 0, 0.5f);
        Host.Frame();
        Assert.True(World.Playing("SoftLanding2"));
        // With the camera yawed 90 degrees, Vertical = 1 pushes along +x and leaves z near zero.
        Assert.True(rb.velocity.x > 0.1f && Mathf.Abs(rb.velocity.z) < 1e-3f);
        Host.Run(1);
        // After one second on the ground, horizontal speed is capped at 3.
        Assert.Equal(3, rb.velocity.x, 3);
        Tap(KeyCode.Space);
        // A grounded jump sets vertical velocity to 500 and plays one of the two jump sounds.
        Assert.Equal(500, rb.velocity.y);
        Assert.True(World.Playing("Jumping") || World.Playing("Jumping2"));
        Host.Frame(0.01f); // still grounded: only x and z are capped
        Assert.Equal(3, rb.velocity.x, 3);
        rb.velocity = Vector3.zero;
        At(m, 0, 20);
        Assert.True(World.Playing("SoftLanding"));
        At(m, 0, 40);
        Host.Frame();
        Assert.True(World.Playing("Boing"));
        // Touching the Spring box raises jumpForce to 50, and moving away sets it back to 15.
        Assert.Equal(50, m.jumpForce);
        At(m, 0, 60);
        Assert.Equal(15, m.jumpForce);
    }

    [Fact]
    public void MovementScootsTurnsJumpsAndRollsOnce()
    {
        Rigidbody rb = null;
        GameObject g = null;
        World.Load("Level1", () =>
        {
            rb = World.Obj("Player", "Player").AddComponent<Rigidbody>();
            World.SetField(rb.gameObject.AddComponent<Player_Movement>(), "whatIsGround", (LayerMask)(1 << 8));
            g = World.Box("Floor", "Ground", V(0, -5));
            g.layer = 8;
        });
        Transform t = rb.transform;
        // With the ground 5 below, a jump does nothing; with it 2 below, it sets velocity (0, 10,
        // 0).
        Tap(KeyCode.Space);
        Assert.Equal(Vector3.zero, rb.velocity);
        g.transform.position = V(0, -2);
        Tap(KeyCode.Space);
        Assert.Equal(V(0, 10), rb.velocity);
        foreach (var (k, v) in new[] { (KeyCode.W, V(0, 0, 2)), (KeyCode.A, V(-2)), (KeyCode.S, V(0, 0, -2)), (KeyCode.D, V(2)) })
        {
            rb.velocity = Vector3.zero;
            // The extra frame after each tap lets the pushed velocity show: 2 along the key's
            // axis.
            Tap(k); Host.Frame();
            Assert.Equal(v, rb.velocity);
        }
        Tap(KeyCode.Q);
        // Q turns the player by −2 degrees, which reads as 358.
        Assert.Equal(358, t.eulerAngles.y, 2);
        Host.Press(KeyCode.LeftShift);
        Tap(KeyCode.W);
        // With LeftShift held, W tilts the player 5 degrees away from upright.
        Assert.Equal(5, Vector3.Angle(t.up, Vector3.up), 2);
        Tap(KeyCode.D); Host.Run(0.5f);
        // Shift with D rolls the player until, after half a second, its up direction points along
        // +z.
        Assert.True(Vector3.Distance(t.up, Vector3.forward) < 1e-3f);
    }

    [Fact]
    public void SpaceMovementFollowsCameraYawAndPitchCapped()
    {
        Space_Movement m = null;
        World.Load("Level5", () =>
        {
            m = World.Obj("Player").AddComponent<Space_Movement>();
            m.gameObject.AddComponent<Rigidbody>();
            m.cam = World.Obj("Cam").AddComponent<Camera>();
            // Pitch 30 and yaw 90 tip the camera's forward down and toward +x, and movement
            // follows it in full.
            m.cam.transform.eulerAngles = V(30, 90);
            m.velocityCap = 0.3f;
        });
        Rigidbody rb = m.GetComponent<Rigidbody>();
        Vector3 f = m.cam.transform.forward;
        Host.SetAxis("Vertical", 1); Host.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // One 0.02 s frame gives 0.1, a push of 5 per second along the camera's forward direction.
        Assert.True(Vector3.Distance(rb.velocity, f * 0.1f) < 1e-3f);
        rb.velocity = Vector3.zero;
        Host.SetAxis("Vertical", -1); Host.Frame(0.01f); // half the frame time, half the push
        Assert.True(Vector3.Distance(rb.velocity, f * -0.05f) < 1e-3f);
        Host.SetAxis("Vertical", 1); Host.Run(0.2f);
        // Holding forward for 0.2 s stops at velocityCap, 0.3, instead of growing to 1.
        Assert.True(Vector3.Distance(rb.velocity, f * 0.3f) < 1e-3f);
    }

    [Fact]
    public void CollideTakesKeyAndSlipsAndHidesThemFor20s()
    {
        HUD_Manager hud = null;
        Player_Collide c = null;
        GameObject key = null, red = null, pur = null, dot = null;
        World.Load("Level1", () =>
        {
            World.Audio("Collectable");
            hud = World.Obj("HUD", "HUDManager").AddComponent<HUD_Manager>();
            hud.enabled = false; // only its flags are read here
            c = World.Box("Player", "Player", Vector3.zero).AddComponent<Player_Collide>();
            key = World.Box("Key", "Key", Vector3.zero, 1, true);
            red = World.Box("R", "RSlip", V(10), 1, true);
            pur = World.Box("P", "PSlip", V(20), 1, true);
            dot = World.Box("D", "DoT", V(30), 1, true);
        });
        Host.Frame();
        // The key is destroyed and sets keyFound with a count of 1 on the same frame.
        Assert.True(World.Playing("Collectable") && !key && hud.keyFound);
        Assert.Equal(1, hud.keyCount);
        At(c, 10);
        Assert.True(hud.redSlip && c.redActivated && !red.activeSelf);
        At(c, 20);
        Assert.True(hud.purpleSlip && c.purpleActivated && !pur.activeSelf);
        // Taking the purple slip clears the red slip's flags.
        Assert.False(hud.redSlip || c.redActivated);
        At(c, 30);
        Assert.False(dot.activeSelf);
        At(c, 50); Host.Run(19.8f);
        Assert.False(red.activeSelf); Host.Run(0.3f);
        // With the player away, all three hidden pickups are still hidden at 19.8 s and return by
        // 20.1 s.
        Assert.True(red.activeSelf && pur.activeSelf && dot.activeSelf);
    }

    [Fact]
    public void DamageHitsPickupsFacesAndLoses()
    {
        Damage d = null;
        GameObject tape = null, frag = null, dot = null;
        var f = new[] { new Material(), new Material(), new Material(), new Material() };
        World.Load("Level1", () =>
        {
            World.Audio("Roll of Tape", "Negative", "LoseSong");
            d = World.Player(Vector3.zero);
            (d.happyFace, d.neutralFace, d.sadFace, d.distressedFace) = (f[0], f[1], f[2], f[3]);
            tape = World.Box("Tape", "Tape", Vector3.zero, 1, true);
            frag = World.Box("F", "Fragile", V(10), 1, true);
            dot = World.Box("D", "DoT", V(20), 1, true);
        });
        Renderer r = d.GetComponentInChildren<Renderer>();
        Animator bar = GameObject.Find("Bar").GetComponent<Animator>();
        Host.Frame();
        // Touching tape at zero damage leaves it in place.
        Assert.True(tape); // no repair at 0
        d.currentDamage = 5; d.takeDamage(); // 15: the face swaps keep the tint
        Assert.Equal(15, d.currentDamage);
        Host.Run(0.26f);
        // The red tint is still on at 0.26 s and gone by 0.32 s.
        Assert.Equal(Color.red, r.material.GetColor("_Color"));
        Host.Run(0.06f);
        Assert.Equal(Color.white, r.material.GetColor("_Color"));
        At(d, 5); At(d, 0);
        Assert.True(!tape && World.Playing("Roll of Tape"));
        // Tape takes 30 off, so 15 becomes −15.
        Assert.Equal(-15, d.currentDamage);
        Host.Frame();
        // The next frame clamps the damage to 0.
        Assert.Equal(0, d.currentDamage);
        At(d, 10);
        Assert.True(!frag && d.isFragile);
        d.takeDamage();
        // While fragile, one hit adds 20 instead of 10.
        Assert.Equal(20, d.currentDamage);
        At(d, 20);
        Assert.True(!dot && World.Playing("Negative") && d.particles.activeSelf);
        // DoT adds 1 at once and reaches 30 by 9.5 s; its particles turn off between 9.5 and 10.5
        // s.
        Assert.Equal(21, d.currentDamage);
        Host.Run(9.5f);
        Assert.True(d.currentDamage == 30 && d.particles.activeSelf); Host.Run(1);
        Assert.False(d.particles.activeSelf);
        // Damage 20, 30, 50 and 80 select the happy, neutral, sad and distressed faces, and only
        // 80 starts the damage pulse.
        foreach (var (v, i) in new[] { (20, 0), (30, 1), (50, 2), (80, 3) })
        {
            d.currentDamage = v; Host.Frame();
            Assert.Same(f[i], r.sharedMaterial);
            Assert.Equal(i == 3, bar.GetBool("PlayDamagePulse"));
        }
        Cursor.lockState = CursorLockMode.Locked; Cursor.visible = false;
        d.currentDamage = 100; Host.Frame();
        // At 100 damage the lose text shows, the death flag is set, the lose song plays, time
        // stops and the cursor is freed.
        Assert.True(d.loseTextObject.activeSelf && Damage.isDead && Cursor.visible && World.Playing("LoseSong"));
        Assert.True(Cursor.lockState == CursorLockMode.None && Time.timeScale == 0);
    }

    [Fact]
    public void VelocityDropHurtsUnlessSoftUntilGround()
    {
        Damage d = null;
        World.Load("Level1", () =>
        {
            d = World.Player(Vector3.zero);
            d.gameObject.AddComponent<Velocity_Damage>();
            World.Box("Soft", "Soft", V(100));
            World.Box("Floor", "Ground", V(200));
        });
        Rigidbody rb = d.GetComponent<Rigidbody>();
        // Drop puts the player at x, settles for a frame, then drops the speed from 15 to the
        // given value between two frames.
        void Drop(float x, float to)
        {
            rb.velocity = Vector3.zero; At(d, x);
            Host.Frame();
            rb.velocity = V(0, 0, 15); Host.Frame();
            rb.velocity = V(0, 0, to); Host.Frame();
        }
        // Slowing from 15 to 4 costs nothing, while slowing from 15 to 2 costs 10.
        Drop(0, 4);
        Assert.Equal(0, d.currentDamage);
        Drop(0, 2);
        Assert.Equal(10, d.currentDamage);
        // After touching Soft, the next hard drop costs nothing.
        Drop(100, 2);
        Drop(0, 2);
        Assert.Equal(10, d.currentDamage);
        Drop(200, 2);
        // Touching Ground restores fall damage, so the same drop costs 10 again.
        Assert.Equal(20, d.currentDamage);
        rb.velocity = V(0, 0, 15); At(d, 0);
        rb.velocity = V(0, 0, 2); At(d, 100); // the landing itself is on Soft
        Assert.Equal(20, d.currentDamage);
    }

    [Fact]
    public void FellOnMeHurtsOnlyForFastFallingBody()
    {
        Damage d = null;
        World.Load("Level1", () =>
        {
            d = World.Player(Vector3.zero);
            d.gameObject.AddComponent<FellOnMeDamage>();
            // The crate above falls at 10 and the body below moves up at 2, and only the crate
            // hurts.
            World.Box("Crate", "Untagged", V(0, 1.1f)).AddComponent<Rigidbody>().velocity = V(0, -10);
            World.Box("Slow", "Untagged", V(0, -1.1f)).AddComponent<Rigidbody>().velocity = V(0, 2);
        });
        Host.Frame();
        // The one hit counts once: the damage is still 10 after 0.2 s.
        Assert.Equal(10, d.currentDamage); Host.Run(0.2f);
        Assert.Equal(10, d.currentDamage);
    }

    [Fact]
    public void EvadeDrawsChanceThenCoolsDown()
    {
        Player_Evade_Control e = null;
        World.Load("Level1", () => e = World.Obj("Player", "Player").AddComponent<Player_Evade_Control>());
        int s = 0;
        // Finds the first seed whose first Range(0, 100) draw is below 30, so the evade roll
        // succeeds.
        do Host.Seed(++s); while (Random.Range(0, 100) >= 30);
        Host.Seed(s);
        Tap(KeyCode.E);
        Assert.True(e.evade);
        e.evadeChance = 0; Host.Frame();
        Tap(KeyCode.E);
        // With the chance set to 0 and the cooldown still running, E logs nothing.
        Assert.DoesNotContain("I am stuck", Host.Log);
        Host.Run(2);
        Tap(KeyCode.E);
        Assert.Contains("I am stuck", Host.Log);
        Assert.True(e.evade);
        Host.Run(2);
        Assert.False(e.evade);
    }

    [Fact]
    public void DroneSmokePuffsOnSpace()
    {
        ParticleSystem ps = null;
        World.Load("Level1", () =>
        {
            ps = World.Obj("Drone").AddComponent<ParticleSystem>();
            World.SetField(ps.gameObject.AddComponent<DroneSmoke>(), "whoWantSmoke", ps);
        });
        Host.Frame();
        Assert.False(ps.isPlaying);
        Tap(KeyCode.Space);
        Assert.True(ps.isPlaying);
    }

    [Fact]
    public void TapeStationRepairsThreeTimesWhileDamaged()
    {
        Damage d = null;
        World.Load("Level1", () =>
        {
            World.Audio("Tape Station");
            d = World.Player(Vector3.zero);
            World.Box("Station", "Untagged", Vector3.zero).AddComponent<TapeStation>().damage = d;
        });
        Host.Frame();
        Assert.False(World.Playing("Tape Station"));
        for (int i = 0; i < 4; i++)
        {
            d.currentDamage = 40;
            At(d, 5); At(d, 0);
            // Each visit while damaged takes 30 off (40 becomes 10), for the first three visits
            // only; the fourth leaves 40.
            Assert.Equal(i < 3 ? 10 : 40, d.currentDamage);
        }
        Assert.True(World.Playing("Tape Station"));
    }
}
