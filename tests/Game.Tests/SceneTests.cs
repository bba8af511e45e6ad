/*
 * These tests load each game scene through World.Load, with a builder that creates the scene's
 * objects, and then check the game's scene-level scripts through Host key presses, frames and
 * timed runs. Load wraps the tested scene's builder so that the static loads counts how often that
 * scene is rebuilt. It registers the plain builder for every other scene, so switching scenes
 * rebuilds the same objects without counting. Builders assign the objects they create to locals
 * captured by the test, so after any reload those locals point at the fresh objects.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// The order matches the build list set in World.Load, so Names[i] is build index i and
        /// number key i.
        /// </summary>
        static readonly string[] Names = { "Main Menu", "Level1", "Level2", "Level3", "Level4", "Level5" };
        /// <summary>
        /// Loads of the tested scene only. It is reset by Load, so a value of 2 means one reload
        /// after the initial load.
        /// </summary>
        static int loads;

        // Loads scene with build as the builder of every scene, counting the builds.
        static void Load(string scene, Action build)
        {
            loads = 0;
            World.Load(scene, () => { loads++; build(); });
            // The tested scene is skipped so the counting builder registered by World.Load is not
            // overwritten.
            foreach (string n in Names) if (n != scene) Host.SetBuilder(n, build);
        }

        /// <summary>
        /// Used for objects that a script is expected to show later, since Obj creates them active.
        /// </summary>
        static GameObject Off(string name)
        {
            GameObject g = World.Obj(name);
            g.SetActive(false);
            return g;
        }

        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Free(true) expects an unlocked, visible cursor; Free(false) expects a locked, hidden
        /// one.
        /// </summary>
        static void Free(bool free)
        {
            Assert.Equal(free ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
            Assert.Equal(free, Cursor.visible);
        }

        [Fact]
        public void SceneSwapLoadsByNumberKeyOnlyAfterPeriod()
        {
            Load("Level1", () => World.Obj("Swap").AddComponent<SceneSwap>());
            // A number key without a preceding Period must leave the scene unchanged.
            Host.Press(KeyCode.Alpha2);
            Host.Frame();
            Assert.Equal("Level1", Scene);
            for (int i = 0; i < 6; i++)
            {
                Host.Press(KeyCode.Period);
                Host.Frame();
                // This relies on Alpha0 to Alpha5 being consecutive enum values. For example, i =
                // 3 presses Alpha3 and expects Level3.
                Host.Press(KeyCode.Alpha0 + i);
                Host.Frame();
                Assert.Equal(Names[i], Scene);
            }
        }

        [Fact]
        public void PauseMenuEscapeTogglesMenuTimeAndCursor()
        {
            GameObject menu = null;
            Load("Level1", () => World.Obj("Pause").AddComponent<PauseMenu>().pauseMenu = menu = World.Obj("Menu"));
            // The menu is created active, so this frame must hide it before Escape is tested.
            Host.Frame();
            Assert.False(menu.activeSelf);
            Host.Press(KeyCode.Escape);
            Host.Frame();
            Assert.True(menu.activeSelf && PauseMenu.isPaused);
            Assert.Equal(0f, Time.timeScale);
            Free(true);
            Host.Press(KeyCode.Escape);
            Host.Frame();
            Assert.False(menu.activeSelf || PauseMenu.isPaused);
            Assert.Equal(1f, Time.timeScale);
            Free(false);
        }

        [Fact]
        public void ResetSceneReloadsClearsDeathAndResetsTime()
        {
            ResetScene reset = null;
            Load("Level3", () => reset = World.Obj("Reset").AddComponent<ResetScene>());
            Host.Frame();
            // Death and zero time are set just before the restart, so the assertions show that
            // RestartScene itself clears them.
            Damage.isDead = true;
            Time.timeScale = 0;
            reset.RestartScene();
            Host.Frame();
            Assert.Equal(2, loads);
            Assert.Equal("Level3", Scene);
            Assert.False(Damage.isDead);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void RespawnScreenRestartsAfterRealTimeOrGoesToMainMenu()
        {
            GameObject screen = null;
            RespawnUI_Screen r = null;
            Load("Level2", () =>
            {
                // Playing reads AudioManager.Instance, which World.Load resets to null, so the
                // builder must create the audio manager.
                World.Audio("LoseSong");
                r = World.Obj("Respawn").AddComponent<RespawnUI_Screen>();
                r.RespawnScreen = screen = World.Obj("Screen");
            });
            Host.Frame();
            Assert.False(screen.activeSelf);
            r.ActivateRespawnScreen();
            Assert.True(screen.activeSelf && World.Playing("LoseSong"));
            Free(true);
            // Time is frozen at 6.9 s, yet the reload lands between 6.9 and 7.1 s, so the wait
            // must count unscaled time.
            Host.Run(6.9f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, loads);
            Host.Run(0.2f);
            Assert.Equal(2, loads);
            Assert.Equal(1f, Time.timeScale);
            Free(false);

            // The screen is shown again first, so returning to the menu must also undo its zero
            // time scale.
            r.ActivateRespawnScreen();
            r.NoToReturnToMainMenu();
            Host.Frame();
            Assert.Equal("Main Menu", Scene);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CursorEnabledPausesOnShowAndSetsFinalSpriteInLevel5()
        {
            GameObject screen = null, smack = null;
            Sprite win = new Sprite();
            Load("Level5", () =>
            {
                smack = World.Obj("Smack", "SmackTalk");
                screen = Off("Win");
                screen.AddComponent<Image>();
                screen.AddComponent<CursorEnabled>().finalWinSprite = win;
            });
            // The cursor is locked and hidden beforehand, so Free(true) shows that the script
            // changed it.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            Host.Frame();
            Assert.Equal(1f, Time.timeScale);
            // No frame runs between showing the screen and the asserts, so the pause, cursor,
            // sprite and SmackTalk changes must all happen when the object is enabled.
            screen.SetActive(true);
            Free(true);
            Assert.Equal(0f, Time.timeScale);
            Assert.Same(win, screen.GetComponent<Image>().sprite);
            Assert.False(smack.activeSelf);
        }

        [Fact]
        public void TransitionImageGetsFinalSpriteOnlyInLevel5()
        {
            Image image = null;
            Sprite own = new Sprite(), win = new Sprite();
            Load("Level4", () =>
            {
                GameObject g = World.Obj("Transition");
                (image = g.AddComponent<Image>()).sprite = own;
                g.AddComponent<TransitionScreenImage_Change>().finalWinSprite = win;
            });
            Assert.Same(own, image.sprite);
            // Loading Level5 reruns the builder, which reassigns image to a new Image, so the
            // check is made on the rebuilt object.
            Host.LoadScene("Level5");
            Assert.Same(win, image.sprite);
        }

        [Fact]
        public void LoreShowsTheLevelsTextOnly()
        {
            var lore = new GameObject[6];
            Load("Main Menu", () =>
            {
                var l = World.Obj("Lore").AddComponent<LoreContentsPerLevel>();
                // Index 0 is left empty because Names[0] is the main menu, which shows no lore.
                for (int k = 1; k < 6; k++) lore[k] = Off("Lore" + k);
                (l.loreText1, l.loreText2, l.loreText3, l.loreText4, l.loreText5) = (lore[1], lore[2], lore[3], lore[4], lore[5]);
            });
            for (int i = 0; i < 6; i++)
            {
                Host.LoadScene(Names[i]);
                // For Main Menu (i = 0) every entry must be hidden; for Level3 only lore[3] may be
                // shown.
                for (int k = 1; k < 6; k++) Assert.Equal(k == i, lore[k].activeSelf);
            }
        }

        [Fact]
        public void HudButtonsQuitRestartAndGoToMainMenu()
        {
            HUD_Manager hud = null;
            // The buttons are called directly; the HUD's own Start and Update are left out.
            Load("Level2", () => (hud = World.Obj("HUDManager").AddComponent<HUD_Manager>()).enabled = false);
            hud.QuitGame();
            // QuitRequested records the quit call.
            Assert.True(Host.QuitRequested);
            Time.timeScale = 0;
            hud.RestartScene();
            Host.Frame();
            Assert.Equal(2, loads);
            Assert.Equal(1f, Time.timeScale);
            Time.timeScale = 0;
            hud.MainMenu();
            Host.Frame();
            Assert.Equal("Main Menu", Scene);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void DeathPlaneReloadsOnlyForThePlayer()
        {
            GameObject crate = null, player = null;
            Load("Level3", () =>
            {
                // The trigger is one unit wide at the origin. The crate overlaps it from the
                // start, while the player at x = 5 lies outside it.
                World.Box("Plane", "Untagged", Vector3.zero, 1, true).AddComponent<DealthPlane>();
                crate = World.Box("Crate", "Untagged", Vector3.zero);
                player = World.Box("Player", "Player", new Vector3(5, 0, 0));
            });
            Host.Frame();
            // The frame with the crate inside the trigger must not reload the scene.
            Assert.Equal(1, loads);
            player.transform.position = Vector3.zero;
            Host.Frame();
            Assert.Equal(2, loads);
        }

        [Theory]
        [InlineData("Level1", 40f)]
        [InlineData("Level4", 28.89f)]
        [InlineData("Level5", 38.47f)]
        public void CutSceneHoldsPlayerAndTimerUntilTimeOrR(string scene, float hold)
        {
            GameObject cut = null, msg = null;
            Behaviour move = null;
            Timer timer = null;
            Load(scene, () =>
            {
                // Level5 uses Space_Movement, the other levels Player_Movement_V2; both are held
                // through the Behaviour type.
                move = (Behaviour)World.Obj("Box", "Player").AddComponent(scene == "Level5" ? typeof(Space_Movement) : typeof(Player_Movement_V2));
                timer = World.Obj("HUDManager").AddComponent<Timer>();
                timer.timeText = timer.gameObject.AddComponent<TextMeshProUGUI>();
                // One object fills all three enemy slots, since only the timer's enabled state is
                // checked.
                timer.enemy1 = timer.enemy2 = timer.enemy3 = World.Obj("Enemy");
                (cut = World.Obj("CutScene")).AddComponent<CutScene_Manager>().CutScene_MsgExit = msg = Off("Msg");
            });
            void Held(bool held)
            {
                Assert.Equal(!held, move.enabled);
                Assert.Equal(!held, timer.enabled);
                Assert.Equal(held, msg.activeSelf);
                Assert.Equal(held, cut.activeSelf);
            }
            // Checking 0.1 s before and after the hold brackets its end. For Level4, the scene is
            // held at 28.79 s and released by 28.99 s.
            Host.Run(hold - 0.1f);
            Held(true);
            Host.Run(0.2f);
            Held(false);

            // Reloading restarts the cutscene with fresh objects, so the R key is tested from a
            // new hold.
            Host.LoadScene(scene);
            Host.Frame();
            Host.Press(KeyCode.R);
            // After R, the scene is still held at 0.4 s and released by 0.7 s, far sooner than the
            // full hold.
            Host.Run(0.4f);
            Held(true);
            Host.Run(0.3f);
            Held(false);
        }
    }
}
