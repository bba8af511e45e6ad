/*
 * Keeps the camera at the offset from the player that it had at start. LateUpdate applies it after
 * every Update, so the camera follows the player's final position each frame.
 */
using UnityEngine;

public class Camera_Controller : MonoBehaviour
{
    public GameObject player;
    private Vector3 offset;

    private void Start()
    {
        offset = transform.position - player.transform.position;
     
    }

    //...  Update is called once per frame
    private void LateUpdate()
    {
        transform.position = player.transform.position + offset;


    }
}
