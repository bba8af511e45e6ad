/*
 * Keeps this object turned toward the object tagged "Player", which Awake looks up once.
 */
using UnityEngine;

public class EyesOnPlayer_Look : MonoBehaviour
{
    GameObject playerGO;
    Transform player;
    void Awake()
    {
        playerGO = GameObject.FindGameObjectWithTag("Player");
    }
    void Start()
    {
    }

    void Update()
    {
        gameObject.transform.LookAt(playerGO.transform);
    }
}
