using UnityEngine;

/// <summary>
/// Whether the drones can sense the player; drones clear it for a few seconds after a teleport or a
/// release.
/// </summary>
public class Hiding : MonoBehaviour
{
    public bool visible = true;
}
