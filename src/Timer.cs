using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down from 180 seconds, then activates the three hidden enemies once and shows a warning.
/// </summary>
public class Timer : MonoBehaviour
{
    public TextMeshProUGUI timeText;

    public GameObject enemy1;
    public GameObject enemy2;
    public GameObject enemy3;

    public float timeRemaining = 180;
    private bool conspiracyEnabled;

    // Start is called before the first frame update
    void Start()
    {
        enemy1.SetActive(false);
        enemy2.SetActive(false);
        enemy3.SetActive(false);
        // Overrides any Inspector value, so the countdown always starts at 180.
        timeRemaining = 180;
    }

    // Update is called once per frame
    void Update()
    {
        // Timer countdown until 0
        if (timeRemaining > 0)
        {
            timeRemaining -= Time.deltaTime;
            timeText.text = "Time: " + Mathf.Round(timeRemaining).ToString();
            timeText.color = new Color32(255, 255, 255, 255);
        }
        else
        {
            Debug.Log("Times up!");
            // If our countdown timer is up, then it runs the conspiracy function thats enables the 3 enemies for each floor
            if (!conspiracyEnabled)
            {
                enableTheConspiracy();
            }
        }
    }

    // Function for the conspiracy where it activates all 3 enemies (1 for each floor)
    void enableTheConspiracy()
    {
        conspiracyEnabled = true;
        timeText.text = "They're Here!";
        timeText.color = new Color32(247, 10, 14, 255);
        enemy1.SetActive(true);
        enemy2.SetActive(true);
        enemy3.SetActive(true);
    }
}
