/*
 * Runs each level's opening cutscene. On Awake it finds the active scene by name, turns on the
 * exit message, and turns off the HUD timer and the player's movement component. Invoke then
 * restores them after that scene's fixed cutscene length and deactivates this object just
 * afterwards. Pressing R cuts the wait short with the same restore and deactivate pair. Level5
 * uses Space_Movement in place of Player_Movement_V2 throughout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class CutScene_Manager : MonoBehaviour
{

    private GameObject playerGO;
    private GameObject HUD_Manager;
    private GameObject HUD_Canvas;

    public GameObject CutScene_MsgExit;

    /// <summary>
    /// GameObject.Find and FindGameObjectWithTag only return active objects, so the player and HUD
    /// objects must be active when the scene loads.
    /// </summary>
    private void Awake()
    {
        playerGO = GameObject.FindGameObjectWithTag("Player");
        HUD_Manager = GameObject.Find("HUDManager");
        HUD_Canvas = GameObject.Find("HUD_Canvas");
        Level1CutScene_Controller();

    }
    void Update()
    {

        // Skipping restores the HUD and movement after 0.5 s and deactivates this object 0.1 s
        // after that.
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (SceneManager.GetActiveScene().name == "Level5")
            {
                Invoke("SetHUD_ActiveLvl5", 0.5f);
                Invoke("SetMeInactive", .6f);
                
            } else
            {
                Invoke("SetHUD_Active", 0.5f);
                Invoke("SetMeInactive", .6f);
            }
            
            
        }

    }
    private void SetHUD_Active()
    {
        
        CutScene_MsgExit.SetActive(false);
        HUD_Manager.GetComponent<Timer>().enabled = true;
        playerGO.GetComponent<Player_Movement_V2>().enabled = true;
    }
    private void SetHUD_ActiveLvl5()
    {

        CutScene_MsgExit.SetActive(false);
        HUD_Manager.GetComponent<Timer>().enabled = true;
        playerGO.GetComponent<Space_Movement>().enabled = true;
    }
    private void SetHUD_Not_Active()
    {
        
        CutScene_MsgExit.SetActive(true);
        HUD_Manager.GetComponent<Timer>().enabled = false;
        playerGO.GetComponent<Player_Movement_V2>().enabled = false;
    }
    private void SetHUD_Not_ActiveLvl5()
    {
        CutScene_MsgExit.SetActive(true);
        HUD_Manager.GetComponent<Timer>().enabled = false;
        playerGO.GetComponent<Space_Movement>().enabled = false;
    }

    /// <summary>
    /// Each listed scene freezes the timer and movement at once, then restores them after that
    /// scene's cutscene length (21.51 s in Level2, for example). The object is deactivated 0.01 s
    /// later, so the restore is scheduled first. A scene that matches none of the names changes
    /// nothing, and this object stays active.
    /// </summary>
    private void Level1CutScene_Controller()
    {
        Scene thisScene = SceneManager.GetActiveScene();

        if (thisScene.name == "Level1" || thisScene.name == "JB_Recording_Level1")
        {
            SetHUD_Not_Active();
            // Invoke finds these methods by their string names, so renaming a method breaks the
            // call without any compile error.
            Invoke("SetHUD_Active", 40.0f);
            Invoke("SetMeInactive", 40.01f);
        }
        if (thisScene.name == "Level2")
        {
            SetHUD_Not_Active();
            Invoke("SetHUD_Active", 21.51f);
            Invoke("SetMeInactive", 21.52f);
        }
        if (thisScene.name == "Level3")
        {
            SetHUD_Not_Active();
            Invoke("SetHUD_Active", 25.0f);
            Invoke("SetMeInactive", 25.01f);
        }
        if (thisScene.name == "Level4")
        {
            SetHUD_Not_Active();
                Invoke("SetHUD_Active", 28.89f);
                Invoke("SetMeInactive", 28.90f);
        }
        if (thisScene.name == "Level5")
        {
            SetHUD_Not_ActiveLvl5();
            Invoke("SetHUD_ActiveLvl5", 38.47f);
            Invoke("SetMeInactive", 38.48f);
        }

    }
    void SetMeInactive()
    {
        gameObject.SetActive(false);
        Debug.Log("Hello");
    }
}
