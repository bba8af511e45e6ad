/*
 * Toggles the pause menu with the pause key. Pausing shows the menu, sets timeScale to 0 and frees
 * the cursor; resuming reverses all three. isPaused is static, so it is shared by every instance.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu;
    public static bool isPaused;

    public KeyCode pause = KeyCode.Escape;
    // Start is called before the first frame update
    void Start()
    {
        pauseMenu.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(pause))
        {
            if(isPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }
    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        // A timeScale of 0 halts physics and any scaled-time waits, such as WaitForSeconds, until
        // ResumeGame sets it back to 1.
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        isPaused = true;
    }

    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        Time.timeScale = 1f;
        // This relocks the cursor to match the lock set by the movement scripts in Start.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        isPaused = false;
    }
}
