/*
 * In LateUpdate, moves this object above the player's x and z while keeping its own height.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour
{
    public Transform player;
    void LateUpdate()
    {
        Vector3 newPosition = player.position;
        newPosition.y = transform.position.y;
        transform.position = newPosition;
    }
}
