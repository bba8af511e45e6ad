/*
 * Deletes any object tagged "Box" that enters this object's trigger.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Box"))
        {
            Destroy(other.gameObject);
        }
    }
}
