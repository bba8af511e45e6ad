using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Builds a test's scene on the engine stand-in the way the game joins it.</summary>
    static class World
    {
        /// <summary>Starts a fresh run and loads the scene that build makes, with the game's build list.</summary>
        public static void Load(string scene, Action build)
        {
            Host.Reset();
            AudioManager.Instance = null;
            Damage.isDead = false;
            PauseMenu.isPaused = false;
            Host.SetBuildList("Main Menu", "Level1", "Level2", "Level3", "Level4", "Level5");
            Host.SetBuilder(scene, build);
            Host.LoadScene(scene);
        }

        public static GameObject Obj(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
        {
            var g = new GameObject(name) { tag = tag };
            if (parent != null) g.transform.SetParent(parent);
            g.transform.position = position;
            return g;
        }

        /// <summary>An object with a box collider of the given size.</summary>
        public static GameObject Box(string name, string tag, Vector3 position, float size = 1f, bool trigger = false)
        {
            GameObject g = Obj(name, tag, position);
            BoxCollider box = g.AddComponent<BoxCollider>();
            box.size = new Vector3(size, size, size);
            box.isTrigger = trigger;
            return g;
        }

        /// <summary>The Player box with a Rigidbody, a child renderer and Damage with the objects it uses, the bar's Animator too.</summary>
        public static Damage Player(Vector3 position)
        {
            GameObject p = Box("Player", "Player", position);
            p.AddComponent<Rigidbody>();
            Obj("Body", parent: p.transform).AddComponent<MeshRenderer>();
            Damage damage = p.AddComponent<Damage>();
            damage.loseTextObject = Obj("Lose");
            damage.particles = Obj("Fx");
            SetField(damage, "myDamageBarAnimation", Obj("Bar").AddComponent<Animator>());
            return damage;
        }

        /// <summary>Sets a script's private serialized field, as the inspector does.</summary>
        public static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        /// <summary>An AudioManager holding the named sounds, each with a blank clip.</summary>
        public static AudioManager Audio(params string[] names)
        {
            AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
            audio.sounds = names.Select(n => new Sound { name = n, clip = new AudioClip { name = n } }).ToArray();
            return audio;
        }

        public static bool Playing(string sound) => AudioManager.Instance.sounds.First(s => s.name == sound).source.isPlaying;
    }
}
