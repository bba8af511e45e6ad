/*
 * On load, frees and shows the mouse cursor and pauses the game by setting the time scale to zero.
 * In build index 5 it also swaps in the final win sprite and hides the object tagged SmackTalk.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CursorEnabled : MonoBehaviour
{
    private GameObject smackTalkHUD;
    private void Awake()
    {

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Time.timeScale = 0;


        if (SceneManager.GetActiveScene().buildIndex == 5)
        {
            GetComponent<Image>().sprite = finalWinSprite;
            smackTalkHUD = GameObject.FindGameObjectWithTag("SmackTalk");
            smackTalkHUD.SetActive(false);
        }
    }
    void Update()
    {
        
    }
    public Sprite finalWinSprite;

}
