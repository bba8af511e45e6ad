/*
 * Tests level hazards acting on a Damage player on layer 3: slip-keyed gates, a damaging gate, a
 * no-go zone, a live wire, the trash compactor and its temporary trigger, a trash drop, destroy
 * and delete volumes, breakable crates, the purple bin and the final boss. Each test builds its
 * objects in World.Load's callback and moves the player with At, which also advances one frame. It
 * then asserts damage, active objects, sounds, positions or destruction, using Unity's
 * object-to-bool test for destroyed objects. Random outcomes are fixed by seeding, checking the
 * expected draw and reseeding, so the component repeats that draw.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class HazardTests
{
    static Vector3 V(float x, float y = 0, float z = 0) => new Vector3(x, y, z);

    // Player on layer 3 with a box, body, renderer, slip flags and Damage.
    static Damage Player(Vector3 p)
    {
        Damage d = World.Player(p);
        d.gameObject.layer = 3;
        d.gameObject.AddComponent<Player_Collide>();
        return d;
    }

    static void At(Damage d, Vector3 p) { d.transform.position = p; Host.Frame(); }

    /// <summary>
    /// Hazard boxes default to size 2 triggers; gates, crates and the boss pass trigger: false to
    /// get solid colliders.
    /// </summary>
    static T Add<T>(string name, Vector3 p, float size = 2, bool trigger = true) where T : Component =>
        World.Box(name, "Untagged", p, size, trigger).AddComponent<T>();

    [Fact]
    public void GateOpensOnlyForTheMatchingSlip()
    {
        Damage d = null; Barrier_GateScript red = null, green = null;
        World.Load("Level1", () =>
        {
            World.Audio("Gate Open");
            d = Player(V(0, 50));
            red = Add<Barrier_GateScript>("RedResizer", V(-5), trigger: false);
            green = Add<Barrier_GateScript>("GreenResizer", V(5), trigger: false);
            foreach (var r in new[] { red, green })
            {
                (r.Gate_Anim = World.Obj("Gate")).AddComponent<Animator>();
                r.noGoZone = World.Obj("Zone");
            }
        });
        // Only the green slip is set, so touching the red gate leaves its collider, zone and
        // silence in place. The green gate opens: sound plays, collider off, animator on, zone
        // off.
        Host.Frame();
        d.GetComponent<Player_Collide>().greenActivated = true;
        At(d, V(-4));
        Assert.True(red.GetComponent<BoxCollider>().enabled);
        Assert.True(red.noGoZone.activeSelf);
        Assert.False(World.Playing("Gate Open"));
        At(d, V(4));
        Assert.True(World.Playing("Gate Open"));
        Assert.False(green.GetComponent<BoxCollider>().enabled);
        Assert.True(green.Gate_Anim.GetComponent<Animator>().enabled);
        Assert.False(green.noGoZone.activeSelf);
    }

    [Fact]
    public void ColouredGateHurtsWithoutItsSlipAndBreaksWithIt()
    {
        Damage d = null; Barrier_Damage gate = null;
        World.Load("Level1", () =>
        {
            d = Player(V(0, 50));
            gate = Add<Barrier_Damage>("Gate", V(5), trigger: false);
            // The gate carries a material named DeepGreen; without the green slip a touch costs 10
            // damage.
            gate.gameObject.AddComponent<MeshRenderer>().material = new Material { name = "DeepGreen" };
            gate.jumboTape = Host.Prefab("JumboTape");
        });
        Host.Frame();
        At(d, V(4));
        Assert.Equal(10, d.currentDamage);
        At(d, V(0, 50));
        d.GetComponent<Player_Collide>().greenActivated = true;
        // Seed 1 makes Random.Range(0, 3) return 0. With that draw and the slip, the touch adds no
        // damage, drops a JumboTape clone at the gate and destroys the gate 0.4 to 0.6 s later.
        Host.Seed(1); Assert.Equal(0, Random.Range(0, 3)); Host.Seed(1);
        At(d, V(4));
        Assert.Equal(10, d.currentDamage);
        Assert.Equal(V(5), GameObject.Find("JumboTape(Clone)").transform.position);
        Host.Run(0.4f);
        Assert.True(gate);
        Host.Run(0.2f);
        Assert.False(gate);
    }

    [Fact]
    public void NoGoZoneSendsThePlayerBackToItsSide()
    {
        Damage d = null; noGoZone_BarrierGate zone = null; GameObject msg = null;
        World.Load("Level1", () =>
        {
            d = Player(V(0, 50));
            zone = Add<noGoZone_BarrierGate>("Zone", V(0));
            // Return points lie on either side in z: entering at z = -1.2 must send the player to
            // -5 and at 1.2 to +5, with a non-empty teleport message.
            World.Obj("teleportLocation0", position: V(0, 0, -5), parent: zone.transform);
            World.Obj("teleportLocation1", position: V(0, 0, 5), parent: zone.transform);
            msg = World.Obj("TeleportMessenger");
            World.Obj("TeleportPopUp_Manager").AddComponent<TeleportMessage>().TeleportMessengerTMP = msg.AddComponent<TextMeshProUGUI>();
        });
        Host.Frame();
        Assert.False(msg.activeSelf);
        At(d, V(0, 0, -1.2f));
        Assert.Equal(V(0, 0, -5), d.transform.position);
        Assert.True(msg.activeSelf);
        Assert.NotEqual("", msg.GetComponent<TextMeshProUGUI>().text);
        Host.Frame();
        At(d, V(0, 0, 1.2f));
        Assert.Equal(V(0, 0, 5), d.transform.position);
        Host.Frame();
        // With the centring flag off and the z flag on, the same entry at z = 1.2 must send the
        // player to -5 instead.
        zone.isNoGoZoneCenteredOnAndSmallerThanBarrier = false;
        zone.noGoZoneZLessThanBarrier = true;
        At(d, V(0, 0, 1.2f));
        Assert.Equal(V(0, 0, -5), d.transform.position);
    }

    [Fact]
    public void LiveWireHumsInRangeAndShocksOnContact()
    {
        Damage d = null; LiveWire_Trigger wire = null;
        World.Load("Level1", () =>
        {
            World.Audio("Electric Hum", "Drone Disabled");
            d = Player(V(0, 50));
            wire = Add<LiveWire_Trigger>("Wire", V(0));
            // Mask bit 3 matches the player's layer; at x = 5 the player is in hum range but off
            // the box, and at x = 1 it is in contact.
            wire.whatIsPlayer = 1 << 3;
            wire.liveWireEFX1 = World.Obj("Efx1");
            wire.liveWireEFX2 = World.Obj("Efx2");
        });
        Host.Frame();
        Assert.False(wire.liveWireEFX1.activeSelf);
        Assert.False(World.Playing("Electric Hum"));
        At(d, V(5));
        Assert.True(wire.liveWireEFX1.activeSelf);
        Assert.True(World.Playing("Electric Hum"));
        // Contact shocks: second effect on, 10 damage, velocity set to (0, 0, -5) and the disabled
        // sound playing; staying 1.1 s adds another 10.
        At(d, V(1));
        Assert.True(wire.liveWireEFX2.activeSelf);
        Assert.Equal(10, d.currentDamage);
        Assert.Equal(V(0, 0, -5), d.GetComponent<Rigidbody>().velocity);
        Assert.True(World.Playing("Drone Disabled"));
        d.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Host.Run(1.1f);
        Assert.Equal(20, d.currentDamage);
        // Leaving stops the shock effect and its sound, and 2 s later no further damage has been
        // added.
        At(d, V(5));
        Assert.False(wire.liveWireEFX2.activeSelf);
        Assert.False(World.Playing("Drone Disabled"));
        Host.Run(2);
        Assert.Equal(20, d.currentDamage);
    }

    [Fact]
    public void CompactorHitsTenTimesAndItsTempTriggerReloadsOnLeaving()
    {
        Damage d = null; TrashCompactor_Trigger trash = null; ParticleEffect_TempTrashComp temp = null;
        World.Load("Level1", () =>
        {
            d = Player(V(0, 50));
            // Both triggers see layer 3 within 5 units; at z = 3 the compactor effect shows
            // without damage, and at its centre damage reaches 10.
            d.hit = 1;
            trash = Add<TrashCompactor_Trigger>("Trash", V(0));
            temp = Add<ParticleEffect_TempTrashComp>("Temp", V(50));
            trash.whatIsPlayer = temp.whatIsPlayer = 1 << 3;
            trash.sightRange = temp.sightRange = 5;
            trash.specialEFX = World.Obj("TrashFx");
            temp.specialEFX = World.Obj("TempFx");
        });
        Host.Frame();
        Assert.False(trash.specialEFX.activeSelf);
        At(d, V(0, 0, 3));
        Assert.True(trash.specialEFX.activeSelf);
        Assert.Equal(0, d.currentDamage);
        At(d, V(0));
        Assert.Equal(10, d.currentDamage);
        // At x = 50 the compactor effect is off and the temporary trigger's effect is on.
        At(d, V(50));
        Assert.False(trash.specialEFX.activeSelf);
        Assert.True(temp.specialEFX.activeSelf);
        // Leaving the temporary trigger must destroy the old player while d is live afterwards,
        // which holds when the setup callback runs again and reassigns d.
        Damage old = d;
        At(d, V(100));
        Assert.False(old);
        Assert.True(d);
    }

    [Fact]
    public void TrashDropMovesThePlayerToTheTeleportPoint()
    {
        Damage d = null;
        World.Load("Level1", () =>
        {
            d = Player(V(0));
            Add<PlayerTrashDropDeath>("Drop", V(0)).teleportPoint = World.Obj("Point", position: V(20));
        });
        Host.Frame();
        Assert.Equal(V(20), d.transform.position);
    }

    [Fact]
    public void DestroyTakesBoxesAndDeleteObjectAllButThePlayer()
    {
        GameObject box = null, other = null, player = null, thing = null;
        World.Load("Level1", () =>
        {
            // Destroy removes only the Box-tagged object it overlaps; Delete_Object removes the
            // overlapping untagged object but not the Player-tagged one.
            Add<Destroy>("Destroy", V(0));
            box = World.Box("Box", "Box", V(0));
            other = World.Box("Other", "Untagged", V(0.5f));
            Add<Delete_Object>("Delete", V(10));
            player = World.Box("Player", "Player", V(10));
            thing = World.Box("Thing", "Untagged", V(10.5f));
        });
        Host.Frame();
        Assert.False(box);
        Assert.True(other);
        Assert.True(player);
        Assert.False(thing);
    }

    [Fact]
    public void CrateBreaksOnASpeedDropOrAFastHitAndBelowMinus30()
    {
        Rigidbody a = null, b = null, c = null;
        World.Load("Level1", () =>
        {
            var smoke = Host.Prefab("Smoke").AddComponent<ParticleSystem>();
            var stars = Host.Prefab("Stars").AddComponent<ParticleSystem>();
            smoke.gameObject.tag = stars.gameObject.tag = "Fx";
            Rigidbody Crate(float x, float y)
            {
                var k = Add<DestructibleCrate>("Crate", V(x, y), 1, false);
                k.smoke = smoke; k.stars = stars;
                return k.gameObject.AddComponent<Rigidbody>();
            }
            a = Crate(0, 0); b = Crate(100, 0); c = Crate(200, -31);
            // Crate a moves at 15 and is slowed to 2 on the next frame, and that drop breaks it.
            // Crate c starts at y = -31, below -30. The ball heads for b at speed 10 from 3 units
            // away.
            a.velocity = V(15);
            World.Box("Ball", "Untagged", V(103)).AddComponent<Rigidbody>().velocity = V(-10);
        });
        Host.Frame();
        a.velocity = V(2);
        Host.Frame();
        Assert.False(a);
        Assert.False(c);
        // Exactly two Fx-tagged effects exist, both at a's last position.
        var fx = GameObject.FindGameObjectsWithTag("Fx");
        Assert.Equal(2, fx.Length);
        Assert.All(fx, f => Assert.Equal(a.transform.position, f.transform.position));
        // b survives 0.1 s and is gone by 0.3 s, with the newest effect at x = 100.
        Host.Run(0.1f);
        Assert.True(b);
        Host.Run(0.2f);
        Assert.False(b);
        Assert.Equal(V(100), GameObject.FindGameObjectsWithTag("Fx").Last().transform.position);
    }

    [Fact]
    public void PurpleBinGivesDamageOrAPickupOnlyWhileActive()
    {
        Damage d = null; GameObject bin = null;
        World.Load("Level1", () =>
        {
            d = Player(V(0, 50));
            var s = Add<PurpleSphere_Interact>("Sphere", V(0));
            s.purpleBin = bin = World.Obj("Bin");
            s.tapePickup = Host.Prefab("Tape");
        });
        Host.Frame();
        Assert.False(bin.activeSelf);
        At(d, V(0));
        Assert.Equal(0, d.currentDamage);
        // While active, the bin is switched off by each touch; draws 3 and 10 out of 0..11 are
        // tried, one giving the 10 damage and the other the tape pickup.
        foreach (var (seed, draw) in new[] { (3, 3), (6, 10) })
        {
            At(d, V(0, 50));
            bin.SetActive(true);
            Host.Seed(seed); Assert.Equal(draw, Random.Range(0, 12)); Host.Seed(seed);
            At(d, V(0));
            Assert.False(bin.activeSelf);
        }
        Assert.Equal(10, d.currentDamage);
        GameObject tape = GameObject.Find("Tape(Clone)");
        Assert.Equal(V(0), tape.transform.position);
        // The tape clone lives about 20 s: present at 19.9 s, gone by 20.1 s.
        Host.Run(19.9f);
        Assert.True(tape);
        Host.Run(0.2f);
        Assert.False(tape);
    }

    [Fact]
    public void BossTakesDamageInRangeOrOnContactAndDiesOnce()
    {
        FinalBoss boss = null;
        World.Load("Level1", () =>
        {
            World.Audio("Boss Damage", "Boss Defeated");
            Player(V(1.5f));
            boss = Add<FinalBoss>("Boss", V(0), 2, false);
            // With bossRange 0 only contact counts: the player at x = 1.5 touches the size-2 boss,
            // and the first frame brings health to 180 and plays the damage sound.
            boss.bossRange = 0;
            boss.whatIsPlayer = 1 << 3;
            boss.DeathSplosion = World.Obj("Boom");
        });
        Host.Frame();
        Assert.Equal(180, boss.bossCurrentHealth);
        Assert.True(World.Playing("Boss Damage"));
        // At range 5 the boss dies on the first frame after 0.18 s: explosion and defeat sound,
        // the object destroyed near 3 s, and exactly one boss dead log line.
        boss.bossRange = 5;
        Host.Run(0.18f);
        Assert.False(boss.DeathSplosion.activeSelf);
        Host.Frame();
        Assert.True(boss.DeathSplosion.activeSelf);
        Assert.True(World.Playing("Boss Defeated"));
        Host.Run(2.9f);
        Assert.True(boss);
        Host.Run(0.2f);
        Assert.False(boss);
        Assert.Single(Host.Log, "boss dead");
    }
}
