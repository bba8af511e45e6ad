using UnityEngine;
using UnityEngine.SceneManagement;
public class NextLevelTruck : MonoBehaviour
{
    public GameObject fakeBox;
    public CharacterController truck;
    public string NextLevel;
    public Vector3 Leaving;

    public bool winTruck;
    public GameObject winText;

    void Start()
    {
        // Start overwrites any inspector value, so each move is exactly (1, 1, 1) in world units.
        Leaving = new Vector3(1, 1, 1);
        winText.SetActive(false);
    }

    void Update()
    {
       
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && winTruck == false) 
        {
            other.gameObject.SetActive(false);

            fakeBox.SetActive(true);

            // CharacterController.Move applies the offset once per trigger entry, not
            // continuously.
            truck.Move(Leaving);
            // The next level loads 5 seconds later, once the truck has left.
            Invoke("LoadNextLevel", 5);

        } else if (other.gameObject.CompareTag("Player") && winTruck == true) 
        {
            other.gameObject.SetActive(false);

            fakeBox.SetActive(true);

            truck.Move(Leaving);

             
        }
    }

    public void LoadNextLevel()
    {
       SceneManager.LoadScene(NextLevel);
    }

    public void LoadWinText()
    {
        winText.gameObject.SetActive(true);
    }
}
