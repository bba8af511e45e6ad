/*
 * In Awake, turns on the lore text object that matches the active scene's build index, from 1
 * through 5. Other build indices turn on nothing, and the synopsis and loreText0 are never
 * touched. It never deactivates anything, so the other texts keep the active state the scene gives
 * them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoreContentsPerLevel : MonoBehaviour
{  
    public GameObject loreTextSynopsis;
    public GameObject loreText0;
    public GameObject loreText1;
    public GameObject loreText2;
    public GameObject loreText3;
    public GameObject loreText4;
    public GameObject loreText5;
    
   
    private void Awake()
    {

        Scene thisScene = SceneManager.GetActiveScene();
       
        // The chain only activates one object. Every lore object must be inactive in the scene for
        // just one to show.
        if (thisScene.buildIndex == 1)
        {
            loreText1.SetActive(true);
        }
        else if (thisScene.buildIndex == 2)
        {
            loreText2.SetActive(true);
        }
        else if (thisScene.buildIndex == 3)
        {
            loreText3.SetActive(true);
        }
        else if (thisScene.buildIndex == 4)
        {
            loreText4.SetActive(true);
        }
        else if (thisScene.buildIndex == 5)
        {
            loreText5.SetActive(true);
        }
    }
    
    void Update()
    {
         
    }

}
