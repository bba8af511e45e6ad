/*
 * Provides scene-jump keys. Pressing Period arms them, and then the number keys 0 to 5 load the
 * main menu or levels 1 to 5 by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneSwap : MonoBehaviour
{
    // Start is called before the first frame update

   
    
    bool sceneswapActive;
    void Start()
   
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Period))
        {
            // The armed flag is never cleared by this component, so once Period is pressed, every
            // later number key press loads a scene.
            sceneswapActive = true;
        }
        if (Input.GetKeyDown(KeyCode.Alpha0) && sceneswapActive)
        {
            // LoadScene by name needs the scene to be in the build settings. With the default
            // single mode, it unloads the current scene.
            SceneManager.LoadScene("Main Menu");

        }
        if (Input.GetKeyDown(KeyCode.Alpha1) && sceneswapActive)
        {

            SceneManager.LoadScene("Level1");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && sceneswapActive)
        {

            SceneManager.LoadScene("Level2");

        }
        if (Input.GetKeyDown(KeyCode.Alpha3) && sceneswapActive)
        {

            SceneManager.LoadScene("Level3");

        }
        if (Input.GetKeyDown(KeyCode.Alpha4) && sceneswapActive)
        {

            SceneManager.LoadScene("Level4");

        }
        if (Input.GetKeyDown(KeyCode.Alpha5) && sceneswapActive)
        {

            SceneManager.LoadScene("Level5");

        }
    }
}
