/*
 * Tests the in-game HUD and its helper UI behaviours. Each scene is built in code inside
 * World.Load, time is stepped with Host.Frame or Host.Run, and the tests assert on which objects
 * are active and on texts, colours and slider values. Hud and Tmr wire a HUD_Manager and a Timer
 * to bare GameObjects, and each test then flips a flag or field and advances time before checking.
 * A plain Host.Frame() steps 0.02 s, which the clock test shows: 180 − 0.02 = 179.98. Frame(1) and
 * Run(t, 1) step whole seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests
    {
        /// <summary>
        /// Gives every GameObject field the HUD toggles an object of its own, so each SetActive
        /// call can be checked on its own.
        /// </summary>
        static HUD_Manager Hud()
        {
            HUD_Manager h = World.Obj("HUD", "HUDManager").AddComponent<HUD_Manager>();
            // The nested assignment stores the key text object in keyTextObj and its
            // TextMeshProUGUI in keyText in one statement, so both fields refer to the same
            // GameObject.
            h.keyText = (h.keyTextObj = World.Obj("KeyText")).AddComponent<TextMeshProUGUI>();
            (h.winTextObj = World.Obj("Win")).AddComponent<Image>();
            (h.endScoreTextObj, h.fragileWarningObj) = (World.Obj("EndScore"), World.Obj("Warning"));
            (h.redSlip_Image, h.greenSlip_Image, h.blueSlip_Image, h.purpleSlip_Image) = (World.Obj("R"), World.Obj("G"), World.Obj("B"), World.Obj("P"));
            h.finalWinSprite = new Sprite();
            // The HUD reads isFragile from this player Damage, which the fragile-warning checks
            // below rely on.
            h.damage = World.Player(Vector3.zero);
            return h;
        }

        /// <summary>
        /// The three enemy objects start active here, so the first frame's check that they are
        /// inactive shows the Timer hides them itself.
        /// </summary>
        static Timer Tmr()
        {
            Timer t = World.Obj("Timer").AddComponent<Timer>();
            t.timeText = World.Obj("TimeText").AddComponent<TextMeshProUGUI>();
            (t.enemy1, t.enemy2, t.enemy3) = (World.Obj("E1"), World.Obj("E2"), World.Obj("E3"));
            return t;
        }

        [Fact]
        public void HudShowsKeySlipFragileAndWin()
        {
            HUD_Manager h = null;
            // h is captured by the lambda and assigned when the scene loads, so it is only usable
            // after World.Load returns.
            World.Load("Level5", () => h = Hud());
            Host.Frame();
            // Right after load, the key text, win text, end score and fragile warning must all be
            // hidden.
            Assert.False(h.keyTextObj.activeSelf || h.winTextObj.activeSelf || h.endScoreTextObj.activeSelf || h.fragileWarningObj.activeSelf);

            h.keyFound = true; h.keyCount = 1;
            Host.Frame();
            Assert.True(h.keyTextObj.activeSelf);
            // The key count is written with a leading space, so a count of 1 reads " 1".
            Assert.Equal(" 1", h.keyText.text);

            GameObject[] imgs = { h.redSlip_Image, h.greenSlip_Image, h.blueSlip_Image, h.purpleSlip_Image };
            // Only(i) asserts that slip image i is the single active one among the four.
            void Only(int i) { for (int j = 0; j < 4; j++) Assert.Equal(i == j, imgs[j].activeSelf); }
            // The slips are set in the order purple, blue, green, red, and each newly set slip
            // must be the only image shown, even though the earlier flags were set first.
            h.purpleSlip = true; Host.Frame(); Only(3);
            h.blueSlip = true; Host.Frame(); Only(2);
            h.greenSlip = true; Host.Frame(); Only(1);
            h.redSlip = true; Host.Frame(); Only(0);
            // Once red is set, the other three slip flags must have been cleared, not just their
            // images hidden.
            Assert.False(h.greenSlip || h.blueSlip || h.purpleSlip);

            // A fragile trigger box placed on the player makes the player fragile, and the HUD
            // shows the warning on the next frame.
            World.Box("Fragile", "Fragile", Vector3.zero, 1, true);
            Host.Frame();
            Assert.True(h.fragileWarningObj.activeSelf);
            h.damage.isFragile = false;
            Host.Frame();
            Assert.False(h.fragileWarningObj.activeSelf);

            // GameWon acts at once, without a frame, and shows the win text and end score.
            h.GameWon();
            Assert.True(h.winTextObj.activeSelf && h.endScoreTextObj.activeSelf);
            Assert.Same(h.finalWinSprite, h.winTextObj.GetComponent<Image>().sprite);
        }

        [Fact]
        public void TimerCountsDownThenReleasesEnemiesOnce()
        {
            Timer t = null;
            // The colour is set to blue so the later check for white shows the Timer resets the
            // colour on start.
            World.Load("Level1", () => { t = Tmr(); t.timeText.color = Color.blue; });
            Host.Frame(1);
            Assert.False(t.enemy1.activeSelf || t.enemy2.activeSelf || t.enemy3.activeSelf);
            // One one-second frame takes the countdown from 180 to 179, and enemies stay hidden
            // while time remains.
            Assert.Equal("Time: 179", t.timeText.text);
            Assert.Equal(Color.white, t.timeText.color);

            // 179 more one-second frames reach "Time: 0", but the enemies are released only on the
            // frame after that.
            Host.Run(179, 1);
            Assert.Equal("Time: 0", t.timeText.text);
            Assert.False(t.enemy1.activeSelf);
            Host.Frame(1);
            Assert.Equal("They're Here!", t.timeText.text);
            Assert.Equal(new Color32(247, 10, 14, 255), t.timeText.color);
            Assert.True(t.enemy1.activeSelf && t.enemy2.activeSelf && t.enemy3.activeSelf);

            // With an enemy turned off after its release, a further frame must not turn it back
            // on, so the release happens once.
            t.enemy1.SetActive(false);
            Host.Frame(1);
            Assert.False(t.enemy1.activeSelf);
        }

        [Fact]
        public void ClockTouchAddsThirtySecondsOtherTagsNothing()
        {
            Timer t = null;
            World.Load("Level1", () =>
            {
                World.Audio("Time Extender");
                t = Tmr();
                World.Box("Player", "Player", Vector3.zero).AddComponent<TimerPickup>().timer = t;
                World.Box("Tape", "Tape", Vector3.zero, 1, true);
            });
            Host.Frame();
            // Only the frame time is taken (180 − 0.02); touching the Tape-tagged box neither adds
            // time nor plays the sound nor destroys it.
            Assert.Equal(179.98f, t.timeRemaining, 3);
            Assert.False(World.Playing("Time Extender"));
            Assert.True(GameObject.Find("Tape"));

            GameObject clock = World.Box("Clock", "Clock", Vector3.zero, 1, true);
            Host.Frame();
            // 179.98 + 30 − 0.02 = 209.96, so the clock pickup adds 30 s, plays "Time Extender"
            // and destroys the clock.
            Assert.Equal(209.96f, t.timeRemaining, 3);
            Assert.True(World.Playing("Time Extender"));
            Assert.False(clock);
        }

        [Fact]
        public void DamageBarFollowsCurrentDamage()
        {
            Damage d = null;
            Slider s = null;
            World.Load("Level1", () =>
            {
                d = World.Player(Vector3.zero);
                s = World.Obj("Bar").AddComponent<Slider>();
                s.maxValue = 100;
                s.gameObject.AddComponent<DamageBar>().Damage = d;
            });
            Host.Frame();
            d.takeDamage();
            Host.Frame();
            // Each takeDamage call adds 10, and the slider copies currentDamage: 10 after one
            // call, 30 after three.
            Assert.Equal(10f, s.value);
            d.takeDamage(); d.takeDamage();
            Host.Frame();
            Assert.Equal(30f, s.value);
        }

        [Fact]
        public void BossBarFollowsTotalDamageAndGoesWithBoss()
        {
            FinalBoss b = null;
            BossDamageBar bar = null;
            World.Load("Level5", () =>
            {
                World.Audio("Boss Damage", "Boss Defeated");
                // The boss box is size 2, so the player box at the same point overlaps it from the
                // first frame.
                b = World.Box("Boss", "Untagged", Vector3.zero, 2).AddComponent<FinalBoss>();
                b.DeathSplosion = World.Obj("Boom");
                World.Box("Player", "Player", Vector3.zero);
                Slider s = World.Obj("BossBar").AddComponent<Slider>();
                s.maxValue = 200;
                bar = s.gameObject.AddComponent<BossDamageBar>();
                bar.bossTotalDamage = bar.bossCurrentHealth = b;
            });
            Host.Frame();
            // The bar value after the first frame is 20.
            Assert.Equal(20f, bar.GetComponent<Slider>().value);

            b.bossCurrentHealth = 0;
            // After the boss health reaches 0, the bar is still there at 2.9 s.
            Host.Run(2.9f);
            Assert.True(bar);
            // By 3.1 s both the boss and its bar are destroyed; Unity's bool conversion treats
            // destroyed objects as false.
            Host.Run(0.2f);
            Assert.False(b);
            Assert.False(bar);
        }

        [Fact]
        public void ProximityShowsKeyThenTruckDistance()
        {
            HUD_Manager h = null;
            TextMeshProUGUI text = null;
            World.Load("Level1", () =>
            {
                h = Hud();
                text = World.Obj("Distance", "Distance").AddComponent<TextMeshProUGUI>();
                h.damage.gameObject.AddComponent<ProximityToTruck>().truck = World.Obj("Truck", position: new Vector3(0, 0, 12)).transform;
                // The key at (3, 4, 0) is 5 m from the player at the origin (a 3-4-5 triangle), so
                // the distance reads "5.0".
                World.Obj("Key", "Key", new Vector3(3, 4, 0));
            });
            Host.Run(1);
            // The distance text stays empty through the first second and is filled between 1.00
            // and 1.04 s.
            Assert.Equal("", text.text);
            Host.Run(0.04f);
            Assert.Equal("Distance to Key:5.0 meters", text.text);

            h.keyCount = 1;
            Host.Frame();
            // With a key counted, the target switches to the truck, 12 m away along z, written
            // with one decimal place.
            Assert.Equal("Distance to Truck:12.0 meters", text.text);
        }

        [Fact]
        public void QuestPointerArrowsOffScreenAndCrossesOnScreen()
        {
            Window_QuestPointer w = null;
            Camera cam = null;
            Transform p = null;
            Sprite arrow = new Sprite(), cross = new Sprite();
            World.Load("Level1", () =>
            {
                cam = World.Obj("Camera", "MainCamera").AddComponent<Camera>();
                w = World.Obj("Window").AddComponent<Window_QuestPointer>();
                p = new GameObject("Pointer", typeof(RectTransform), typeof(Image)).transform;
                p.SetParent(w.transform);
                World.SetField(w, "uiCamera", cam); World.SetField(w, "arrowSprite", arrow); World.SetField(w, "crossSprite", cross);
            });
            // The window is already hidden when the load returns, before any frame has run.
            Assert.False(w.gameObject.activeSelf);

            w.Show(new Vector3(100, 100, 10));
            Host.Frame();
            Assert.True(w.gameObject.activeSelf);
            Assert.Same(arrow, p.GetComponent<Image>().sprite);
            Vector3 edge = cam.ScreenToWorldPoint(new Vector3(1820, 980, 10));
            Assert.Equal(new Vector3(edge.x, edge.y, 0), p.localPosition);
            // A target off screen up and to the right gets the arrow sprite, pinned at the
            // screen-edge point with z dropped and turned 45 degrees.
            Assert.Equal(45, p.localEulerAngles.z, 3); // up and to the right

            w.Show(new Vector3(1, 0.5f, -10)); // behind: no mirrored cross, the arrow at the same edge
            Host.Frame();
            Assert.Same(arrow, p.GetComponent<Image>().sprite);
            Assert.Equal(new Vector3(edge.x, edge.y, 0), p.localPosition);

            w.Show(new Vector3(2, 1, 10));
            Host.Frame();
            Assert.Same(cross, p.GetComponent<Image>().sprite);
            // An on-screen target gets the cross sprite at the target's own x and y with no
            // rotation.
            Assert.Equal(new Vector3(2, 1, 0), p.localPosition);
            Assert.Equal(Vector3.zero, p.localEulerAngles);

            // Hide deactivates the window at once, without a frame.
            w.Hide();
            Assert.False(w.gameObject.activeSelf);
        }
    }
}
