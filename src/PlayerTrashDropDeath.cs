/*
 * Sends any Player-tagged object that enters this trigger to teleportPoint.
 */
using UnityEngine;

public class PlayerTrashDropDeath : MonoBehaviour
{
    public GameObject teleportPoint;
    Transform player;
    void Update()
    {
        // The trigger moves the entering object itself, not this transform.
        player = GameObject.Find("Player").transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.gameObject.transform.position = teleportPoint.transform.position;
        }
    }

}
