using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using TMPro;

/// <summary>
/// Drone that patrols a point list and, on touching the player, either teleports them to
/// specialPoint (if the purple slip is held) or shows the respawn screen.
/// </summary>
public class Type4_EnemyStates : MonoBehaviour
{   
    private NavMeshAgent NMAgent;
    private GameObject playerGO;
    private Transform player;
    private Rigidbody playerRb;
    public LayerMask whatIsGround, whatIsPlayer;
    private bool visibility = true;

    // Put all transforms points that the enemy will try to reach in order in this array
    [SerializeField]
    public Transform[] points;
    private int destPoint;      // This is the counter. It will increase following the array 

    // Type4-Spec state variables
    private bool hasPurplePackingSlip;
    private GameObject HUDManager;
    private GameObject TeleportPopUp_Manager;
    [SerializeField]
    public Transform specialPoint;
    public GameObject purpleBin;


    // Chasing state
    public float sightRange;
    public bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    private bool onceTraversed;
    
    private GameObject PopUp_Canvas;



    void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();

        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody> ();
        
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");
        PopUp_Canvas = GameObject.FindGameObjectWithTag("PopUpCanvas");
        // With auto-braking off the agent keeps speed into each waypoint, so the next point is
        // picked while still moving rather than after a stop.
        NMAgent.autoBraking = false;
    }

    void Start()
    {
        AudioManager.Instance.Play("DroneMovement");
    }

    void Update()
    {
        player = playerGO.transform;
        visibility = player.GetComponent<Hiding> ().visible;

        // A hidden player is never sensed, and the agent is pulled back to its current patrol
        // point so an interrupted chase does not keep heading for the player.
        if (visibility)
        {
            playerInSight = Physics.CheckSphere (transform.position, sightRange, whatIsPlayer);
        }
        else if (!visibility)
        {
            playerInSight = false;
            NMAgent.destination = points[destPoint].position;
        }
        
        hasPurplePackingSlip = HUDManager.GetComponent<HUD_Manager> ().purpleSlip;

        // The 0.5 threshold advances the route slightly before arrival; pathPending stops a
        // freshly set path, whose remainingDistance is not yet computed, from counting as arrived.
        if (!playerInSight && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
        {
            PatrolState();
        }

        if (playerInSight)
        {
            ChaseState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The return keeps the respawn branch from running in the same contact after the
            // player has been moved away.
            if (hasPurplePackingSlip)
            {
                player.transform.position = specialPoint.position;
                purpleBin.SetActive (true);
                // Five seconds of invisibility stop the drone from re-sensing the player at
                // specialPoint straight away.
                StartCoroutine (TempInvisibility());
                TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();
                return;
            }
            else
            {
                RestartGameState();
            }
        }
    }


    /// <summary>
    /// Picks the next waypoint. Loop mode wraps, e.g. with 4 points: 0,1,2,3,0. Retrace mode walks
    /// out and back: 0,1,2,3,2,1,0,1.
    /// </summary>
    void PatrolState()
    {
        // An empty array would make the modulo and indexing below fail, so the drone just stays
        // put.
        if (points.Length == 0)
        {
            return;
        }

        // Set the agent to go to the currently selected destination.
        if (!retraceSteps)
        {
            NMAgent.destination = points[destPoint].position;
            // Choose the next point in the array as the destination,
            // cycling to the start if necessary.
            destPoint = (destPoint + 1) % points.Length;
        }
        else if (retraceSteps)
        {
            // Beginning of the Patrol Route, but still has more to traverse once
            if (destPoint < points.Length-1 && !onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                // Go to the next patrol route point in the list, so long as the destination point isn't the last one!
                destPoint++;
            }
            // End of the Patrol Route, not traversed once
            else if (destPoint == points.Length-1 && !onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = true;
                destPoint = Mathf.Max(destPoint - 1, 0);
            }
            // Midsection, traversed route once already
            else if (destPoint < points.Length-1 && destPoint > 0 && onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                // Go to the previous patrol route point in the list, so long as the destination point isn't the last one!
                destPoint--;
            }
            // If the destination point is the first patrol route, and it has been traversed once
            else if (destPoint == 0 && onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = false;
                destPoint = Mathf.Min(destPoint + 1, points.Length - 1);
            }
        }
    }

    void ChaseState()
    {
        NMAgent.destination = player.position;
    }

    /// <summary>
    /// Stopping the agent on its own position and facing the player freezes the drone in place
    /// behind the respawn screen.
    /// </summary>
    void RestartGameState()
    {
        NMAgent.SetDestination (transform.position);
        transform.LookAt (player);
        PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
    }

    private IEnumerator TempInvisibility()
    {
        player.GetComponent<Hiding> ().visible = false;
        yield return new WaitForSeconds (5f);
        player.GetComponent<Hiding> ().visible = true;
    }


    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawWireSphere (transform.position, sightRange);
    }
}
