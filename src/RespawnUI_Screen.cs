/*
 * Shows the lose screen, pauses the game, frees the cursor and plays the lose song. After
 * timeTillRespawn real seconds it reloads the current scene. Its public methods restart the level
 * with a hidden, locked cursor, or go to the main menu with a visible one. Both set the time scale
 * back to 1 first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RespawnUI_Screen : MonoBehaviour
{
    public GameObject RespawnScreen;
    public float timeTillRespawn = 7f;
    
    void Start()
    {
        RespawnScreen.SetActive(false);
    }

   
    void Update()
    {
        
    }

    public void ActivateRespawnScreen()
    {
        RespawnScreen.SetActive(true);
        // With the time scale at zero, scaled waits would never finish, so the countdown uses
        // WaitForSecondsRealtime.
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        AudioManager.Instance.Play("LoseSong");
        StartCoroutine(DeactivateRespawnScreen());
    }

    public IEnumerator DeactivateRespawnScreen()
    {
        yield return new WaitForSecondsRealtime(timeTillRespawn);
        gameObject.SetActive(false);
        YesToRestartLevel();
    }

    public void YesToRestartLevel()
    {
        // The time scale is global and survives the scene load, so it is restored before
        // reloading.
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void NoToReturnToMainMenu()
    {
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        SceneManager.LoadScene("Main Menu");
    }

}
