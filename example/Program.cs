// The start: does the engine's part for one short run on the engine stand-in. It builds the Main
// Menu and Level1 in code, presses Play, steers the box with the axes to the key and into the truck,
// and prints what the game shows.
using System;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static MainMenu menu;
    static GameObject player, winText;
    static HUD_Manager hud;
    static Timer timer;

    static GameObject Obj(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent);
        g.transform.position = position;
        return g;
    }

    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static TextMeshProUGUI Text(string name, Transform canvas) => Obj(name, parent: canvas).AddComponent<TextMeshProUGUI>();

    static void BuildLevel1()
    {
        AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new[] { "Collectable", "Truck", "SoftLanding2", "PlayerDamage", "LoseSong" }
            .Select(n => new Sound { name = n, clip = new AudioClip { name = n }, volume = 1f }).ToArray();

        Box(Obj("Floor", "Ground", new Vector3(0, -1, 0)), new Vector3(100, 1, 100));

        var camera = Obj("Main Camera", "MainCamera", new Vector3(0, 5, -10));
        Camera cam = camera.AddComponent<Camera>();
        camera.AddComponent<CinemachineFreeLook>();

        player = Obj("Player", "Player");
        player.AddComponent<Rigidbody>();
        Box(player, Vector3.one);
        player.AddComponent<Hiding>();
        Damage damage = player.AddComponent<Damage>();
        Obj("Box Mesh", parent: player.transform).AddComponent<MeshRenderer>();
        damage.happyFace = new Material { name = "Happy Face" };
        damage.particles = Obj("DoT Particles", parent: player.transform);
        player.AddComponent<Player_Collide>();
        player.AddComponent<Player_Movement_V2>().cam = cam;
        player.AddComponent<Player_Evade_Control>();

        Transform canvas = Obj("HUD_Canvas").transform;
        var hudManager = Obj("HUDManager", "HUDManager");
        hud = hudManager.AddComponent<HUD_Manager>();
        hud.keyText = Text("KeyText", canvas);
        hud.keyTextObj = hud.keyText.gameObject;
        hud.winTextObj = winText = Obj("WinText", parent: canvas);
        hud.endScoreTextObj = Obj("EndScore", parent: canvas);
        hud.fragileWarningObj = Obj("FragileWarning", parent: canvas);
        hud.damage = damage;
        timer = hudManager.AddComponent<Timer>();
        timer.timeText = Text("TimeText", canvas);
        timer.enemy1 = Obj("Enemy1");
        timer.enemy2 = Obj("Enemy2");
        timer.enemy3 = Obj("Enemy3");
        damage.loseTextObject = Obj("LoseText", parent: canvas);
        typeof(Damage).GetField("myDamageBarAnimation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(damage, Obj("DamageBar", parent: canvas).AddComponent<Animator>());

        Obj("PopUpCanvas", "PopUpCanvas").AddComponent<RespawnUI_Screen>().RespawnScreen = Obj("RespawnScreen", parent: canvas);
        Obj("TeleportPopUp_Manager").AddComponent<TeleportMessage>().TeleportMessengerTMP = Text("TeleportMessenger", canvas);

        foreach (var p in new[] { new Vector3(8, 0, 8), new Vector3(-8, 0, 8), new Vector3(8, 0, -8), new Vector3(-8, 0, -8) })
            Obj("KeySpawnPoint", "KeySpawnPoint", p);
        GameObject key = Host.Prefab("Key");
        key.tag = "Key";
        Box(key, Vector3.one, true);
        Obj("KeySpawner").AddComponent<KeySpawnerScript>().Key = key;

        var truckObject = Obj("Truck", "Truck", new Vector3(0, 0, 15));
        Box(truckObject, new Vector3(3, 3, 3), true);
        Truck_Win truck = truckObject.AddComponent<Truck_Win>();
        truck.truck = truckObject.AddComponent<CharacterController>();
        truck.NextLevel = "Level2";
        truck.Leaving = new Vector3(0, 0, 0.1f);
        truck.fakeBox = Obj("FakeBox", parent: truckObject.transform);
        truck.newTransform = truckObject.transform;
        truck.player = player;
    }

    /// <summary>Steers the box toward target with the axes until done says so.</summary>
    static void Steer(Vector3 target, Func<bool> done)
    {
        for (int frame = 0; frame < 3000 && !done(); frame++)
        {
            Vector3 to = target - player.transform.position;
            to.y = 0;
            Vector3 dir = to.normalized;
            Host.SetAxis("Horizontal", dir.x);
            Host.SetAxis("Vertical", dir.z);
            Host.Frame();
        }
        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", 0);
    }

    static void Main()
    {
        Host.SetBuildList("Main Menu", "Level1", "Level2", "Level3", "Level4", "Level5");
        Host.SetBuilder("Main Menu", () => menu = Obj("MainMenu").AddComponent<MainMenu>());
        Host.SetBuilder("Level1", BuildLevel1);
        Host.LoadScene("Main Menu");
        Console.WriteLine($"Scene: {SceneManager.GetActiveScene().name}");
        Host.Frame();

        Console.WriteLine("Pressing Play");
        menu.PlayGame();
        Host.Frame();
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine($"Scene: {scene.name} (build index {scene.buildIndex})");
        Host.Frame();

        GameObject key = GameObject.FindGameObjectWithTag("Key");
        Console.WriteLine($"Key spawned at {key.transform.position}");
        Steer(key.transform.position, () => hud.keyCount > 0);
        Host.Frame();
        Console.WriteLine($"Key picked up: HUD key count \"{hud.keyText.text}\", key text shown: {hud.keyTextObj.activeSelf}");
        Console.WriteLine($"Timer: {timer.timeText.text}");

        Steer(new Vector3(0, 0, 15), () => !player.activeSelf);
        Console.WriteLine($"Truck reached: player hidden {!player.activeSelf}, Timer: {timer.timeText.text}");
        Host.Run(5.5f);
        Console.WriteLine($"Truck driven off to {GameObject.Find("Truck").transform.position}");
        Console.WriteLine($"Win screen shown: {winText.activeSelf}, time scale {Time.timeScale}, cursor {Cursor.lockState}");
        Console.WriteLine($"Debug log: {Host.Log.Count} lines");
    }
}
