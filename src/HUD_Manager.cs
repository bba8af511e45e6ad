/*
 * Holds level HUD state and updates it from flags that other code sets: the key count, one active
 * colored slip, and the fragile warning taken from Damage. Update polls these every frame and
 * toggles the matching UI objects. It also offers the win display, quit, restart and main menu
 * actions, and the last two reset the time scale before loading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUD_Manager : MonoBehaviour
{

    [SerializeField]
    public bool keyFound;
    [SerializeField]
    public int keyCount;
    public TextMeshProUGUI keyText;
    public GameObject keyTextObj;

    [SerializeField]
    public bool redSlip;
    [SerializeField]
    public bool greenSlip;
    [SerializeField]
    public bool blueSlip;
    [SerializeField]
    public bool purpleSlip;


    public GameObject winTextObj;
    public GameObject endScoreTextObj;
    public GameObject fragileWarningObj;

    public GameObject redSlip_Image;
    public GameObject blueSlip_Image;
    public GameObject greenSlip_Image;
    public GameObject purpleSlip_Image;

    public Damage damage;

    public Sprite finalWinSprite;

    /// <summary>
    /// Every flag and message starts cleared regardless of inspector values, so other code has to
    /// set them after Start.
    /// </summary>
    void Start()
    {
        
        keyTextObj.SetActive(false);
        keyFound = false;

        redSlip = false;
        greenSlip = false;
        blueSlip = false;
        purpleSlip = false;

        winTextObj.SetActive(false);
        endScoreTextObj.SetActive(false);
        fragileWarningObj.SetActive(false);

    }
    void Update()
    {
        if (keyFound == true)
        {
            UpdateKeyDisplay();
        }

        // Only one slip stays set. The checks run red, green, blue, purple, and the first true one
        // clears the rest: if red and blue are both set, red wins and blue is cleared in the same
        // frame.
        if (redSlip)
        {
            greenSlip = false;
            blueSlip = false;
            purpleSlip = false;
            UpdateSlipDisplay("Red");
        }
        if (greenSlip)
        {
            redSlip = false;
            blueSlip = false;
            purpleSlip = false;
            UpdateSlipDisplay("Green");
        }

        if (blueSlip)
        {
            greenSlip = false;
            redSlip = false;
            purpleSlip = false;
            UpdateSlipDisplay("Blue");
        }
        if (purpleSlip)
        {
            greenSlip = false;
            redSlip = false;
            blueSlip = false;
            UpdateSlipDisplay("Purple");
        }

        
        // The warning tracks damage.isFragile on every frame, so it needs no separate reset.
        if (damage.isFragile == true)
        {
            fragileWarningObj.SetActive(true);
        }
        else
        {
            fragileWarningObj.SetActive(false);
        }

    }

    public void UpdateKeyDisplay()
    {
        // The count gets a leading space: a keyCount of 3 displays as " 3".
        keyText.text = " " + keyCount.ToString();
        keyTextObj.SetActive(true);
    }

    public void UpdateSlipDisplay(string slipColor)
    {
        if (slipColor == "Green")
        {
            greenSlip_Image.SetActive(true);
            blueSlip_Image.SetActive(false);
            redSlip_Image.SetActive(false);
            purpleSlip_Image.SetActive(false);
        }
        else if (slipColor == "Red")
        {
            greenSlip_Image.SetActive(false);
            blueSlip_Image.SetActive(false);
            redSlip_Image.SetActive(true);
            purpleSlip_Image.SetActive(false);
        }
        else if (slipColor == "Blue")
        {
            greenSlip_Image.SetActive(false);
            blueSlip_Image.SetActive(true);
            redSlip_Image.SetActive(false);
            purpleSlip_Image.SetActive(false);
        }
        else if (slipColor == "Purple")
        {
            greenSlip_Image.SetActive(false);
            blueSlip_Image.SetActive(false);
            redSlip_Image.SetActive(false);
            purpleSlip_Image.SetActive(true);
        }
    }

    public void GameWon()
    {
        winTextObj.SetActive(true);
        // Build index 5 swaps the win image for finalWinSprite.
        if (SceneManager.GetActiveScene().buildIndex == 5)
        {
            winTextObj.GetComponent<UnityEngine.UI.Image>().sprite = finalWinSprite;
        }
        endScoreTextObj.SetActive(true);

    }

    public void QuitGame()
    {
        Application.Quit();
    }
    public void RestartScene()
    {
        var sceneName = SceneManager.GetActiveScene().name;
        // Time.timeScale persists across scene loads, so it is reset to 1 before loading.
        // Otherwise a paused win screen would leave the new scene frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }
    public void MainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main Menu");
    }
}
