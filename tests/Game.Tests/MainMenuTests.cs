/*
 * Checks that the menu's play action loads Level1 at build index 1 and that quit sets the host's
 * quit request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void PlayLoadsLevel1AndQuitAsksToQuit()
        {
            MainMenu menu = null;
            World.Load("Main Menu", () => menu = World.Obj("Menu").AddComponent<MainMenu>());
            Host.Frame();

            menu.PlayGame();
            Host.Frame();
            Assert.Equal("Level1", SceneManager.GetActiveScene().name);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            // Loading the scene destroys the menu, but the C# reference can still call QuitGame.
            Assert.False(menu);

            menu.QuitGame();
            Assert.True(Host.QuitRequested);
        }
    }
}
