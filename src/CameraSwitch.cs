/*
 * Switches between two cameras each time E is pressed, with facingBack recording which one is
 * live. The front camera's offset from the player is captured once at start and reapplied on every
 * switch back. The back camera is placed by mirroring that offset in X and Z across the player, at
 * the front camera's current height. Camera1 must start inactive, so Start turns it off before the
 * offset is read.
 */
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{
    public GameObject Camera0;
    public GameObject Camera1;

    GameObject player;
    Vector3 offset;
    bool facingBack;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        Camera1.SetActive(false);
        offset = Camera0.transform.position - player.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E)) 
        {
            if (facingBack == false)
            {
                Camera0.SetActive(false);
                Camera1.SetActive(true);

                // Subtracting the offset puts the camera on the opposite side of the player: with
                // offset (0, 5, -10) and the player at (3, 0, 4), Camera1 goes to (3, Camera0's y,
                // 14).
                Camera1.transform.position = new Vector3(player.transform.position.x - offset.x, Camera0.transform.position.y, player.transform.position.z - offset.z);
                facingBack = true;
            }
            else
            {
                Camera1.SetActive(false);
                Camera0.SetActive(true);

                Camera0.transform.position = (player.transform.position + offset);
                facingBack = false;
            }
            
        }
        
    }
}
