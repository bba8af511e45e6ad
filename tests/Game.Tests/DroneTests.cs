/*
 * Checks the patrol, teleport, carry and touch rules of the Type0 to Type3 drones in one shared
 * layout. Make loads the level, builds every object any of these drone types may use, and assigns
 * the drone's public fields by reflection, so one setup serves components with different field
 * sets. It keeps the objects in statics that the helpers read. Hidden, Grab and Rules assert timed
 * sequences, and Pick predicts seeded random choices. Each new Make replaces the statics, and the
 * Type2 test relies on that when it rebuilds partway through.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
    public class DroneTests
    {
        /// <summary>
        /// P player, D drone, C carry point under D, E evade prompt, S and T special and teleport
        /// points, Resp respawn screen, Msg teleport message.
        /// </summary>
        static GameObject P, D, C, E, S, T, Resp, Msg;
        static HUD_Manager Hud;
        static Transform[] Pts;
        static NavMeshAgent A => D.GetComponent<NavMeshAgent>();
        static Rigidbody Rb => P.GetComponent<Rigidbody>();

        // Player far off on layer 8, drone at the origin with patrol point i at x = 4i.
        static M Make<M>(int points = 1, int deaths = 0) where M : MonoBehaviour
        {
            M m = null;
            World.Load("Level1", () =>
            {
                World.Audio("DroneMovement", "LoseSong");
                P = World.Box("Player", "Player", new Vector3(0, 0, 60));
                P.layer = 8;
                P.AddComponent<Rigidbody>(); P.AddComponent<Hiding>(); P.AddComponent<Player_Evade_Control>();
                // Disabled: its own Update needs the whole HUD; the drones only read its slips.
                Hud = World.Obj("HUD", "HUDManager").AddComponent<HUD_Manager>();
                Hud.enabled = false;
                GameObject pop = World.Obj("PopUp", "PopUpCanvas");
                Resp = World.Obj("Respawn", parent: pop.transform);
                pop.AddComponent<RespawnUI_Screen>().RespawnScreen = Resp;
                Msg = World.Obj("TeleportMessenger");
                World.Obj("TeleportPopUp_Manager").AddComponent<TeleportMessage>().TeleportMessengerTMP = Msg.AddComponent<TextMeshProUGUI>();
                // Death point i sits at x = 30 - 60i, so two points give 30 and -30 and a drone's
                // choice shows in the sign of its destination.
                for (int i = 0; i < deaths; i++) World.Obj("Death", "DeathPoint", new Vector3(30 - 60 * i, 0, 0));
                S = World.Obj("Special", position: new Vector3(0, 0, -20));
                T = World.Obj("Teleport", position: new Vector3(50, 0, 0));
                E = World.Obj("EvadeUI");
                D = World.Box("Drone", "Untagged", Vector3.zero, 1, true);
                D.AddComponent<NavMeshAgent>().speed = 20;
                C = World.Obj("Carry", position: Vector3.up * 2, parent: D.transform);
                Pts = Enumerable.Range(0, points).Select(i => World.Obj("Pt", position: new Vector3(4 * i, 0, 0)).transform).ToArray();
                m = D.AddComponent<M>();
                // whatIsPlayer 256 is 1 << 8, matching the player's layer; GetField(n)?.SetValue
                // skips names the component type does not declare.
                foreach (var (n, v) in new (string, object)[] { ("whatIsPlayer", (LayerMask)256), ("sightRange", 5f), ("points", Pts),
                    ("specialPoint", S.transform), ("specialPoints", new[] { S.transform, T.transform }), ("carryPosition", C.transform),
                    ("E_To_Evade_UI", E), ("TeleportPoint", T) })
                    m.GetType().GetField(n)?.SetValue(m, v);
            });
            return m;
        }

        /// <summary>
        /// Works out the value Random.Range(0, n) gives after this seed, then reseeds so the
        /// drone's next draw over the same range repeats it; Pick(2, 2) gives the death point Type2
        /// will choose.
        /// </summary>
        static int Pick(int seed, int n)
        {
            Host.Seed(seed);
            int i = UnityEngine.Random.Range(0, n);
            Host.Seed(seed);
            return i;
        }

        /// <summary>
        /// Asserts a hidden spell of about s seconds: still hidden at s - 0.1, visible again by s +
        /// 0.1.
        /// </summary>
        static void Hidden(float s)
        {
            var h = P.GetComponent<Hiding>();
            Assert.False(h.visible);
            Host.Run(s - 0.1f);
            Assert.False(h.visible);
            Host.Run(0.2f);
            Assert.True(h.visible);
        }

        /// <summary>
        /// 3 units from the drone is inside sightRange 5; one frame must parent the player to the
        /// carry point and show the evade prompt.
        /// </summary>
        static void Grab()
        {
            P.transform.position = D.transform.position + new Vector3(3, 0, 0);
            Host.Frame();
            Assert.Equal(C.transform, P.transform.parent);
            Assert.True(E.activeSelf);
        }

        static void Patrol<M>() where M : MonoBehaviour
        {
            // Loop mode with 3 points must visit 0, 1, 2 and start again, and retrace with 4
            // points must walk 0 to 3 and back. Destination x divided by 4 gives the index (x = 8
            // reads as '2'), and only changes are recorded, for up to 300 frames.
            foreach (var (r, n, want) in new[] { (false, 3, "0120"), (true, 4, "01232101") })
            {
                typeof(M).GetField("retraceSteps").SetValue(Make<M>(n), r);
                string seen = "";
                for (int i = 0; i < 300 && seen.Length < want.Length; i++)
                {
                    Host.Frame();
                    char c = (char)('0' + (int)Math.Round(A.destination.x / 4));
                    if (!seen.EndsWith(c)) seen += c;
                }
                Assert.Equal(want, seen);
            }
        }

        [Fact]
        public void DronesPatrolInLoopOrRetraceOrder()
        {
            Patrol<Type0_EnemyStates>();
            Patrol<Type1_EnemyStates>();
            Patrol<Type2_EnemyStates>();
            Patrol<Type3_EnemyStates>();
        }

        // Teleport, carry to specialPoint and release on arrival, evade release, then a touch.
        static void Rules(Action<bool> slip, Action beforeTouch = null)
        {
            // The player starts 3 units from the drone and moving; with the slip off this earns a
            // teleport to T at (50, 0, 0) and a 3 s hidden spell.
            Host.Frame();
            P.transform.position = new Vector3(3, 0, 0);
            Rb.velocity = Vector3.left; // moving toward -x
            Host.Frame();
            Rb.velocity = Vector3.zero;
            Assert.Equal(T.transform.position, P.transform.position);
            Assert.True(Msg.activeSelf);
            Hidden(3);
            // With the slip on, a grab is carried to the special point and released within 3 units
            // of it by 3 s with the prompt hidden; 5 s later a new grab drops as soon as evade is
            // set.
            slip(true);
            Grab();
            Assert.Equal(S.transform.position, A.destination);
            Host.Run(3);
            Assert.Null(P.transform.parent);
            Assert.False(E.activeSelf);
            Assert.True(Vector3.Distance(S.transform.position, P.transform.position) < 3);
            Host.Run(5);
            Grab();
            P.GetComponent<Player_Evade_Control>().evade = true;
            Host.Frame();
            Assert.Null(P.transform.parent);
            Assert.False(E.activeSelf);
            Host.Run(5);
            // With the slip off again, beforeTouch may change state; a touch at the drone's own
            // position must then show the respawn screen.
            slip(false);
            beforeTouch?.Invoke();
            Host.Frame();
            Rb.velocity = Vector3.zero;
            P.transform.position = D.transform.position;
            Host.Frame();
            Assert.True(Resp.activeSelf);
        }

        [Fact]
        public void Type0TeleportsCarriesWithBlueSlipChasesAndRespawnsOnTouch()
        {
            var d = Make<Type0_EnemyStates>();
            Rules(b => Hud.blueSlip = b, () =>
            {
                d.shouldChase = true;
                P.transform.position = new Vector3(0, 0, 30);
                // Each (v, s) pair is a diagonal run at (-v, 0, v) and the agent speed expected
                // after one frame; v = 2 gives speed 6.
                foreach (var (v, s) in new[] { (.5f, 7f), (2f, 6f), (4f, 8f), (7f, 12f) })
                {
                    Rb.velocity = new Vector3(-v, 0, v); // running on the ground
                    Host.Frame();
                    Assert.Equal(s, A.speed);
                }
                Assert.Equal(P.transform.position, A.destination);
            });
        }

        [Fact]
        public void Type1KeysTheSameRulesOnTheRedSlip()
        {
            Make<Type1_EnemyStates>();
            Rules(b => Hud.redSlip = b);
        }

        [Fact]
        public void Type2CarriesToDeathPointOrSpecialPointWithGreenSlipElseRespawns()
        {
            Make<Type2_EnemyStates>(1, 2);
            P.transform.position = new Vector3(3, 0, 0);
            // Pick predicts which death point, x = 30 or -30, the drone draws for this capture.
            int i = Pick(2, 2);
            Host.Frame();
            Assert.Equal(30 - 60 * i, A.destination.x);
            Assert.Equal(C.transform, P.transform.parent);
            Host.Run(2); // delivered to the point drawn at the capture
            Assert.True(P.transform.parent == null && Mathf.Abs(P.transform.position.x - (30 - 60 * i)) < 1);
            Host.Run(5);
            P.transform.position = new Vector3(3, 0, 0);
            // With the green slip the capture goes to the special point instead and is released
            // within 3 s.
            Hud.greenSlip = true;
            Host.Frame();
            Assert.Equal(S.transform.position, A.destination);
            Host.Run(3);
            Assert.Null(P.transform.parent);
            // Rebuilding without death points checks the no-slip case: the player respawns only
            // when visible.
            Make<Type2_EnemyStates>();
            P.transform.position = new Vector3(3, 0, 0);
            P.GetComponent<Hiding>().visible = false;
            Host.Frame();
            Assert.False(Resp.activeSelf); // hidden in sight
            P.GetComponent<Hiding>().visible = true;
            Host.Frame();
            Assert.True(Resp.activeSelf);
        }

        [Fact]
        public void Type3TeleportsSeenOrTouchingPlayerAndPatrolsWhileHidden()
        {
            var d = Make<Type3_EnemyStates>(2);
            Host.Run(0.1f);
            P.transform.position = D.transform.position + new Vector3(3, 0, 0);
            Rb.velocity = Vector3.left;
            // i predicts the special point for the teleport on being seen; afterwards, with the
            // player hidden, the drone heads back to patrol point 0.
            int i = Pick(2, 2);
            Host.Frame();
            Rb.velocity = Vector3.zero;
            Assert.Equal(d.specialPoints[i].position, P.transform.position);
            Assert.True(Msg.activeSelf);
            Host.Frame();
            Assert.Equal(Pts[0].position, A.destination);
            Hidden(3);
            P.transform.position = D.transform.position;
            // Touching the drone after the hidden spell is also a teleport, to the point predicted
            // by seed 1.
            int j = Pick(1, 2);
            Host.Frame();
            Assert.Equal(d.specialPoints[j].position, P.transform.position);
            d.shouldChase = true;
            P.transform.position = new Vector3(0, 0, 30);
            Rb.velocity = Vector3.right;
            Host.Frame();
            Assert.Equal(0, A.destination.z); // hidden and moving: back to the patrol point
            Rb.velocity = Vector3.zero;
            Host.Run(3);
            int changes = 0;
            // Counts how often the destination changes across 200 frames.
            for (int k = 0; k < 200; k++) { Vector3 a = A.destination; Host.Frame(); if (a != A.destination) changes++; }
            Assert.InRange(changes, 10, 30); // still in chase range: the patrol waits for arrival
            Rb.velocity = new Vector3(-4, 0, 0);
            Host.Frame();
            // Running at speed 4 along -x is expected to set agent speed 8.
            Assert.Equal(8, A.speed);
        }
    }
}
