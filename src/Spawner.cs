using UnityEngine;

/// <summary>
/// Spawns spawnedItem at this transform after spawnerTime, then every spawnerDelay seconds.
/// </summary>
public class Spawner : MonoBehaviour
{
    /// Attach to "Empty" objects acting as a spawn point

    //// Variables ////
    // to define object to be spawned and used in method -- spawnedItem
    // to determine the delay before the first spawn -- spawnerTime
    // to determine the time of rate on how frequently it can be spawned -- spawnerDelay
    // to derive whether we stop spawning or not -- bool stop

    //// Methods /////
    // Start
    // spawnItem
    //      Instantiate our spawned items


    public GameObject spawnedItem;

    public bool stop;

    public float spawnerTime;
    public float spawnerDelay;
    void Start()
    {
        // A spawnerDelay of 0 or less makes InvokeRepeating run only once.
        InvokeRepeating("spawnItem", spawnerTime, spawnerDelay);
    }

    public void spawnItem()
    {
        Instantiate(spawnedItem, transform.position, transform.rotation);


        // stop is checked only after spawning, so setting it still lets one more item appear.
        if (stop == true)
        {
            CancelInvoke("spawnItem");
        }

    }
}
