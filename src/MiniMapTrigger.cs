/*
 * Swaps which of two minimaps is shown each time the player enters this trigger.
 */
using UnityEngine;

public class MiniMapTrigger : MonoBehaviour
{
    public GameObject miniMap;
    public GameObject miniMap2;
    private bool onSecondFloor;

    // Start is called before the first frame update
    void Start()
    {
        // The scene starts with miniMap2 shown and onSecondFloor false, so the player's first
        // entry shows miniMap.
        miniMap2.SetActive(true);
        miniMap.SetActive(false);

        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The flag flips on every entry, so a second entry brings miniMap2 back.
            if (!onSecondFloor)
            {
                miniMap2.SetActive(false);
                miniMap.SetActive(true);
                onSecondFloor = true;
                Debug.Log("minimap 2 axtivate");
            }
            else if (onSecondFloor)
            {
                miniMap2.SetActive(true);
                miniMap.SetActive(false);
                onSecondFloor = false;
                Debug.Log("minimap 1 axtivate");
            }
        }
    }
}
