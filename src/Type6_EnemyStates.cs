/*
 * A drone that stays put during a countdown and then chases the player, with its speed set by how
 * fast the player moves. While timeLeft runs down, the agent is held at its own position each
 * frame. Once it reaches zero, the chase runs every frame, and contact with the player opens the
 * respawn screen.
 */
using UnityEngine;
using UnityEngine.AI;

public class Type6_EnemyStates : MonoBehaviour
{   
    private NavMeshAgent NMAgent;
    private GameObject playerGO;
    private Transform player;
    private Rigidbody playerRb;
    public LayerMask whatIsGround, whatIsPlayer;

    // Type4-Spec state variables
    private GameObject HUDManager;
    public float timeLeft = 10f;
    public bool playerIsMoving, timeIsCountingDown;

    void Awake()
    {
        timeIsCountingDown = true;
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody> ();
        PopUp_Canvas = GameObject.FindGameObjectWithTag("PopUpCanvas");
        // With autoBraking off, the agent does not slow down as it nears the moving player.
        NMAgent.autoBraking = false;
    }

    void Start()
    {
        AudioManager.Instance.Play("DroneMovement");
    }

    void Update()
    {
        player = playerGO.transform;
        
        // Check in PlayerMovement.cs to see the values of playerRb.velocity when the player is moving
        if (Mathf.Abs(playerRb.velocity.x) > 0.4 || Mathf.Abs(playerRb.velocity.z) > 0.4 || Mathf.Abs(playerRb.velocity.y) > 0.4)
        {
            playerIsMoving = true;
        }
        else
        {
            playerIsMoving = false;
        }
        
        if (timeIsCountingDown)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
                NMAgent.SetDestination (transform.position);
            }
            else
            {
                // Clamping to zero and ending the countdown keeps timeLeft at or below zero, so
                // the chase and the kill trigger stay on from here.
                timeLeft = 0;
                timeIsCountingDown = false;
            }
        }
        
        if (timeLeft <= 0)
        {
            ChaseState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Touching the drone during the countdown does nothing.
        if (other.gameObject.CompareTag("Player") && timeLeft <= 0)
        {
            RestartGameState();
        }
    }


    void ChaseState()
    {
        NMAgent.destination = player.position;
        
        // A still player is approached at 3; a player over 3 on any axis gets 4; slower
        // movement gets 9.
        if (!playerIsMoving)
        {
            NMAgent.speed = 3;
        }
        else if (Mathf.Abs(playerRb.velocity.x) > 3 || Mathf.Abs(playerRb.velocity.y) > 3 || Mathf.Abs(playerRb.velocity.z) > 3)
        {
            NMAgent.speed = 4;
        }
        else
        {
            NMAgent.speed = 9;
        }
    }

    GameObject PopUp_Canvas;
    void RestartGameState()
    {
        NMAgent.SetDestination (transform.position);
        // Update still calls ChaseState on the next frame, so this stop lasts only until then.
        transform.LookAt (player);
        PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
    }
}
