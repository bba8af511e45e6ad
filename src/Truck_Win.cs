using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;
public class Truck_Win : MonoBehaviour
{
    private GameObject HUDManager;
    public string NextLevel;
    public Vector3 Leaving;
    public GameObject fakeBox;
    public CharacterController truck;
    public GameObject player;
    bool levelEnd = false;

    public bool winTruck;
    public GameObject winText;

    public Transform newTransform;
    CinemachineFreeLook cinemachine; 

    void Start()
    {
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        cinemachine = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CinemachineFreeLook>();
        fakeBox.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The truck moves by Leaving once per frame, with no deltaTime scaling, so its speed
        // depends on the frame rate.
        if(levelEnd == true)
        {
            truck.Move(Leaving);
            cinemachine.Follow = newTransform;
            cinemachine.LookAt = newTransform;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && winTruck == false) 
        {
            // Without the key, nothing happens apart from the log line, and the player can
            // re-enter later.
            if (HUDManager.GetComponent<HUD_Manager>().keyFound == true)
            {
                other.gameObject.SetActive(false);
                AudioManager.Instance.Play("Truck");
                fakeBox.SetActive(true);
                levelEnd = true;

                // Invoke runs in scaled time, which is still 1 at this point. ActivateWinScreen
                // pauses the game only after the delay.
                Invoke("ActivateWinScreen", 5f);
            }

            Debug.Log("you made it here at last");

        } else if (other.gameObject.CompareTag("Player") && winTruck == true) 
        {
            AudioManager.Instance.Play("RocketLaunch");
            winText.gameObject.SetActive(true);
            AudioManager.Instance.Play("WinSong");
        }
    }

    public IEnumerator LoadNextLevel(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        Cursor.lockState = CursorLockMode.None;
        SceneManager.LoadScene(NextLevel);
    }

    public void ActivateWinScreen()
    {
        HUDManager.GetComponent<HUD_Manager>().GameWon();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Time.timeScale = 0f;
        // The game is paused by now, so the delayed load relies on the realtime wait inside
        // LoadNextLevel.
        if (SceneManager.GetActiveScene().buildIndex != 5)
        {
            StartCoroutine(LoadNextLevel(120));
        }
    }
}
