using UnityEngine;

public class Delete_Object : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Removes anything but the player entering this trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(!other.CompareTag("Player") ){
            Destroy(other.gameObject);
        }
        
    }
}
