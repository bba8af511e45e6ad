/*
 * Tests moving scene objects: the elevator, the forklift route, the springboard animation, timed
 * spawning, rotation, per-frame flying, camera offsets and switching, and look-at helpers. Each
 * test builds its objects in World.Load, advances time with Host.Run or the To helper, and checks
 * positions or directions within 1e-3 using Near.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MovingObjectTests
    {
        /// <summary>
        /// To runs until Time.time reaches t, so checks can use absolute times instead of deltas.
        /// </summary>
        static void To(float t) => Host.Run(t - Time.time);
        /// <summary>
        /// Compares by distance, not by component, and prints both vectors when the check fails.
        /// </summary>
        static void Near(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 1e-3f, $"{e} != {a}");
        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        [Fact]
        public void ElevatorRisesFromBottomMarkerAndSinksFromTop()
        {
            GameObject p = null, bottom = null;
            World.Load("Level1", () =>
            {
                p = World.Box("Platform", "Untagged", Vector3.zero, 1, true);
                // Rolling −90 degrees about z turns the platform's up direction to +x, so it
                // travels along x.
                p.transform.rotation = Quaternion.Euler(0, 0, -90);
                p.AddComponent<Elevator>().Platform = p;
                bottom = World.Box("Bottom", "AtBottom", V(0, -5, 0));
                World.Box("Top", "AtTop", V(5, 0, 0));
            });
            // While it touches neither marker, the platform stays at the origin.
            Host.Run(1);
            Near(Vector3.zero, p.transform.position);
            bottom.transform.position = Vector3.zero;
            Host.Run(1);
            // Touching the bottom marker makes it rise 3 m over one second along its up direction
            // (+x).
            Near(V(3, 0, 0), p.transform.position);
            Host.Run(1);
            float x = p.transform.position.x;
            Host.Frame();
            // After it reaches the top marker it sinks 0.06 per 0.02 s frame, which is 3 m/s back
            // along x.
            Assert.Equal(x - 0.06f, p.transform.position.x, 4);
        }

        [Fact]
        public void ForkliftDrivesStopToStopLiftingAtEach()
        {
            GameObject f = null;
            World.Load("Level1", () =>
            {
                World.Audio("Forklift Ambient");
                f = World.Obj("Forklift");
                f.transform.rotation = Quaternion.Euler(0, 90, 0);
                f.AddComponent<Animator>();
                f.AddComponent<ForkliftMovement>().forkLiftStops = new[] { World.Obj("S0", position: V(0, 0, 4)), World.Obj("S1", position: V(0, 0, -4)) };
            });
            Animator a = f.GetComponent<Animator>();
            Transform t = f.transform;
            To(2);
            Assert.True(World.Playing("Forklift Ambient"));
            // Facing +x at the start, the forklift still reaches the first stop at z = 4 within
            // two seconds.
            Assert.InRange(t.position.z, 3.9f, 4f);
            // The animator has no state before about 10 s, is "Lifted" from 10.2 s through 19.8 s,
            // and is "Idle" at 20.2 s.
            To(9.8f); Assert.Null(a.state);
            To(10.2f); Assert.Equal("Lifted", a.state);
            To(19.8f); Assert.Equal("Lifted", a.state);
            To(20.2f); Assert.Equal("Idle", a.state);
            To(27.8f); Assert.InRange(t.position.z, 3.9f, 4f);
            // At 27.8 s it is still at the first stop but turned to face −z, toward the second
            // stop.
            Assert.True(t.forward.z < -0.99f);
            To(32); Assert.InRange(t.position.z, -4f, -3.9f);
            // By 60 s it has left the second stop and is between z = 0 and z = 1.
            To(60); Assert.InRange(t.position.z, 0f, 1f);
        }

        [Fact]
        public void SpringboardBoolFollowsPlayerContact()
        {
            Animator a = null; GameObject p = null;
            World.Load("Level1", () =>
            {
                var s = World.Box("Springboard", "Untagged", Vector3.zero).AddComponent<SpringboardAnimation>();
                a = s.gameObject.AddComponent<Animator>();
                World.SetField(s, "mySpringboardAnimation", a);
                // The player at y = 0.9 overlaps the unit springboard box; at y = 3 it no longer
                // does.
                p = World.Box("Player", "Player", V(0, 0.9f, 0));
            });
            Host.Frame();
            Assert.True(a.GetBool("playSpringboard"));
            p.transform.position = V(0, 3, 0);
            Host.Frame();
            Assert.False(a.GetBool("playSpringboard"));
        }

        [Fact]
        public void SpawnerSpawnsAfterTimeThenEveryDelayUntilStopped()
        {
            Spawner s = null;
            World.Load("Level1", () =>
            {
                s = World.Obj("Spawner", position: V(1, 2, 3)).AddComponent<Spawner>();
                s.spawnedItem = Host.Prefab("Crate");
                s.spawnedItem.tag = "Crate";
                s.spawnerTime = 1; s.spawnerDelay = 0.5f;
            });
            int N() => GameObject.FindGameObjectsWithTag("Crate").Length;
            To(1); Assert.Equal(0, N());
            To(1.1f); Assert.Equal(1, N());
            Near(V(1, 2, 3), GameObject.Find("Crate(Clone)").transform.position);
            // Spawns at roughly 1, 1.5 and 2 s give three crates by 2.1 s, all at the spawner's
            // position.
            To(2.1f); Assert.Equal(3, N());
            s.stop = true;
            To(4); Assert.Equal(4, N());
        }

        [Fact]
        public void RotatingObjectTurnsPerFrameAndOrbitsPivot()
        {
            Transform r = null, o = null;
            World.Load("Level1", () =>
            {
                var a = World.Obj("Spinner").AddComponent<Rotating_Object>();
                a.doRotate = true; a.YRotation = 3; r = a.transform;
                var b = World.Obj("Orbiter", position: V(0, 1, 5)).AddComponent<Rotating_Object>();
                b.doRotateAround = true; b.pivotObject = World.Obj("Pivot", position: Vector3.up); o = b.transform;
            });
            // Run(9, 0.9f) is ten 0.9 s frames.
            Host.Run(9, 0.9f);
            // Ten turns of 3 degrees give 30 degrees, so forward is (sin 30°, 0, cos 30°).
            Near(V(0.5f, 0, 0.8660254f), r.forward);
            // The orbiter's offset from the pivot goes from (0, 0, 5) to (0, −5, 0), a quarter
            // turn about x.
            Near(V(0, -4, 0), o.position);
        }

        [Fact]
        public void FlyingObjectMovesByMovementEachFrame()
        {
            Transform t = null;
            World.Load("Level1", () =>
            {
                t = World.Obj("Flyer").transform;
                t.gameObject.AddComponent<CharacterController>();
                t.gameObject.AddComponent<Flying_Object>().Movement = V(1, 2, 0);
            });
            Host.Run(0.5f, 0.1f);
            // Five 0.1 s frames with (1, 2, 0) each give (5, 10, 0), so Movement is applied per
            // frame, not scaled by time.
            Near(V(5, 10, 0), t.position);
        }

        [Fact]
        public void CameraControllerKeepsStartOffset()
        {
            Transform c = null, p = null;
            World.Load("Level1", () =>
            {
                p = World.Obj("Player", "Player", V(1, 0, 0)).transform;
                var cc = World.Obj("Main Camera", position: V(0, 5, -10)).AddComponent<Camera_Controller>();
                cc.player = p.gameObject; c = cc.transform;
            });
            Host.Frame();
            p.position = V(4, 2, 3);
            Host.Frame();
            // The start offset is (0, 5, −10) − (1, 0, 0) = (−1, 5, −10), and adding it to (4, 2,
            // 3) gives (3, 7, −7).
            Near(V(3, 7, -7), c.position);
        }

        [Fact]
        public void CameraSwitchMirrorsAndReturnsOnE()
        {
            GameObject c0 = null, c1 = null; Transform p = null;
            World.Load("Level1", () =>
            {
                p = World.Obj("Player", "Player", V(1, 0, 1)).transform;
                var s = p.gameObject.AddComponent<CameraSwitch>();
                s.Camera0 = c0 = World.Obj("Camera0", position: V(3, 5, -9));
                s.Camera1 = c1 = World.Obj("Camera1");
            });
            Host.Frame();
            Assert.False(c1.activeSelf);
            p.position = V(2, 1, 3);
            Host.Press(KeyCode.E); Host.Frame();
            Assert.False(c0.activeSelf); Assert.True(c1.activeSelf);
            // The start offset is (2, 5, −10), and Camera1 takes it with x and z mirrored about
            // the player: 2 − 2 = 0 and 3 + 10 = 13.
            Near(V(0, 5, 13), c1.transform.position);
            // E is released and pressed again so that the second press is a fresh key-down.
            Host.Release(KeyCode.E); Host.Press(KeyCode.E); Host.Frame();
            Assert.True(c0.activeSelf); Assert.False(c1.activeSelf);
            // Returning to Camera0 puts it at player plus the start offset: (2 + 2, 1 + 5, 3 −
            // 10).
            Near(V(4, 6, -7), c0.transform.position);
        }

        [Fact]
        public void EyesPromptAndDetectionRangeFollowEachFrame()
        {
            Transform d = null, e = null, p = null, cam = null, range = null;
            World.Load("Level1", () =>
            {
                p = World.Obj("Player", "Player", V(0, 0, 5)).transform;
                cam = World.Obj("Camera", position: V(0, 2, -4)).transform;
                range = World.Obj("Range", position: V(9, -1, 9)).transform;
                GameObject g = World.Obj("Drone");
                g.AddComponent<EyesOnPlayer_Look>();
                g.AddComponent<DetectionRange_Follow>().detectionRange = range;
                d = g.transform;
                e = World.Obj("E Prompt", position: V(0, 2, 0)).AddComponent<EBottonUI_CameraLook>().transform;
            });
            Host.Frame();
            d.position = V(2, 0, 0); p.position = V(5, 0, 0); cam.position = V(4, 2, 0);
            Host.Frame();
            // The drone at (2, 0, 0) looks at the player at (5, 0, 0), and the prompt at (0, 2, 0)
            // looks at the camera at (4, 2, 0); both face +x.
            Near(Vector3.right, d.forward);
            Near(Vector3.right, e.forward);
            // The detection range takes the drone's x and z and keeps its own y of −1.
            Near(V(2, -1, 0), range.position);
        }
    }
}
