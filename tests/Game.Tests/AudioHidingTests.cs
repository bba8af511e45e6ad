/*
 * Exercises sound playback and the Hiding visibility flag in small scenes built inside World.Load,
 * then steps time with Host.Frame or Host.Run before asserting. One test moves a Damage player
 * into and out of a live wire's box and checks which named sounds play. Another checks that an
 * unregistered name only logs a warning. The last runs a Type5 drone once with the player visible
 * and once hidden.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
    public class AudioHidingTests
    {
        /// <summary>
        /// Layer 8 is the bit that the drone's whatIsPlayer mask 1 &lt;&lt; 8 selects, and Hiding
        /// supplies the visible flag the drone test sets.
        /// </summary>
        static Damage Player(Vector3 position)
        {
            Damage damage = World.Player(position);
            damage.gameObject.layer = 8;
            damage.gameObject.AddComponent<Hiding>();
            return damage;
        }

        [Fact]
        public void ScriptsPlayAndStopTheirSounds()
        {
            Damage damage = null;
            World.Load("Level1", () =>
            {
                World.Audio("PlayerDamage", "Drone Disabled", "Electric Hum");
                damage = Player(new Vector3(20, 0, 0));
                // The wire's trigger box is size 1 at the origin, so moving the player from x = 20
                // to zero puts it inside and moving it back takes it out.
                LiveWire_Trigger wire = World.Box("Wire", "Untagged", Vector3.zero, 1, true).AddComponent<LiveWire_Trigger>();
                wire.liveWireEFX1 = World.Obj("EFX1");
                wire.liveWireEFX2 = World.Obj("EFX2");
            });
            Host.Frame();
            damage.takeDamage();
            Assert.True(World.Playing("PlayerDamage"));

            damage.transform.position = Vector3.zero;
            Host.Frame();
            Assert.True(World.Playing("Drone Disabled"));
            damage.transform.position = new Vector3(20, 0, 0);
            Host.Frame();
            Assert.False(World.Playing("Drone Disabled"));
        }

        [Fact]
        public void AnUnknownSoundIsOnlyReported()
        {
            World.Load("Level1", () => World.Audio("Truck"));
            // Horn was never registered through World.Audio, so Play and Stop must only log the
            // warning and leave Truck silent.
            AudioManager.Instance.Play("Horn");
            AudioManager.Instance.Stop("Horn");
            Assert.False(World.Playing("Truck"));
            Assert.Contains("Warning: Sound: Horn not found", Host.Log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AType5DroneSensesTheMovingPlayerOnlyWhenVisible(bool visible)
        {
            Damage player = null;
            Transform special = null;
            World.Load("Level1", () =>
            {
                World.Audio("DroneMovement");
                player = Player(new Vector3(3, 0, 0));
                GameObject manager = World.Obj("TeleportPopUp_Manager");
                manager.AddComponent<TeleportMessage>().TeleportMessengerTMP = World.Obj("TeleportMessenger").AddComponent<TextMeshProUGUI>();
                GameObject drone = World.Obj("Drone");
                drone.AddComponent<NavMeshAgent>();
                Type5_EnemyStates type5 = drone.AddComponent<Type5_EnemyStates>();
                type5.motionSenseLight = World.Obj("Light");
                type5.points = new Transform[0];
                type5.specialPoint = special = World.Obj("Special", position: new Vector3(50, 0, 50)).transform;
                type5.sightRange = 10;
                type5.whatIsPlayer = 1 << 8;
            });
            player.GetComponent<Hiding>().visible = visible;
            player.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
            Host.Run(0.1f);
            // Only a player moved to the special point at x = 50 ends past 49, so the result
            // matches visible: sent when seen, left in place when hidden.
            Assert.Equal(visible, player.transform.position.x > 49);
        }
    }
}
