/*
 * Places one key at a random spawn point when the scene starts. Awake collects the objects tagged
 * "KeySpawnPoint", so the array is filled before Start spawns the key.
 */
using UnityEngine;

public class KeySpawnerScript : MonoBehaviour
{
    public GameObject[] KeySpawnPoints;
    public GameObject Key;

    private Vector3 SpawnPoints;

    public int key = 0;
    // Start is called before the first frame update
    void Awake()
    {
        KeySpawnPoints = GameObject.FindGameObjectsWithTag("KeySpawnPoint");
    }
    void Start()
    {
        SpawnPoints = Key.transform.position;
        SpawnKey();
        // key counts spawns, so it is 1 after Start.
        key ++;

    }

    private void SpawnKey()
    {
        // The upper bound is exclusive, so with four points i runs from 0 to 3.
        int i = Random.Range(0, KeySpawnPoints.Length);
        Instantiate(Key, KeySpawnPoints[i].transform.position, Quaternion.identity);

        // Each check destroys the three other markers when the indexed one is still present.
        if (KeySpawnPoints[0])
        {
            Destroy(KeySpawnPoints[1]);
            Destroy(KeySpawnPoints[2]);
            Destroy(KeySpawnPoints[3]);
        }
        if(KeySpawnPoints[1])
        {
            Destroy(KeySpawnPoints[0]);
            Destroy(KeySpawnPoints[2]);
            Destroy(KeySpawnPoints[3]);
        }
        if (KeySpawnPoints[2])
        {
            Destroy(KeySpawnPoints[1]);
            Destroy(KeySpawnPoints[0]);
            Destroy(KeySpawnPoints[3]);
        }
        if (KeySpawnPoints[3])
        {
            Destroy(KeySpawnPoints[1]);
            Destroy(KeySpawnPoints[0]);
            Destroy(KeySpawnPoints[2]);
        }
    }
}
