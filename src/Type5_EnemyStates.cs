using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Drone whose light trails it; if the player is within sightRange and moving, or touches it while
/// visible, they are teleported to specialPoint.
/// </summary>
public class Type5_EnemyStates : MonoBehaviour
{   
    private NavMeshAgent NMAgent;
    private GameObject playerGO;
    private Transform player;
    private Rigidbody playerRb;
    private bool visibility = true;

    public GameObject motionSenseLight;
    public LayerMask whatIsGround, whatIsPlayer;

    // Put all transforms points that the enemy will try to reach in order in this array
    [SerializeField]
    public Transform[] points;
    private int destPoint;      // This is the counter. It will increase following the array 

    [SerializeField]
    public Transform specialPoint;

    // Type4-Spec state variables
    private GameObject HUDManager;
    private GameObject TeleportPopUp_Manager;

    // Chasing state
    public float sightRange;
    private bool playerInSight;
    private bool playerIsMoving;
    public bool retraceSteps;
    private bool onceTraversed;

    void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody> ();
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");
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

        if (visibility)
        {
            playerInSight = Physics.CheckSphere (transform.position, sightRange, whatIsPlayer);
        }
        else if (!visibility)
        {
            playerInSight = false;
        }
        
        // Every frame, point the light at the enemy, and move the light to match the enemy
        motionSenseLight.transform.LookAt (gameObject.transform);
        // Only x and z follow the drone, keeping the light at its own height; it moves at most 4
        // units per second so it lags behind.
        motionSenseLight.transform.position = Vector3.MoveTowards (motionSenseLight.transform.position, new Vector3 (transform.position.x, motionSenseLight.transform.position.y, transform.position.z), 4*Time.deltaTime);
        
        // Check in PlayerMovement.cs to see the values of playerRb.velocity when the player is moving
        if (Mathf.Abs(playerRb.velocity.x) > 0.4 || Mathf.Abs(playerRb.velocity.z) > 0.4 || Mathf.Abs(playerRb.velocity.y) > 0.4)
        {
            playerIsMoving = true;
        }
        else
        {
            playerIsMoving = false;
        }

        if (!playerInSight)
        {
            if (!NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
            {
                PatrolState();
            }
        }
        else if (playerInSight && !playerIsMoving)
        {
            if (!NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
            {
                PatrolState();
            }
        }
        else if (playerInSight && playerIsMoving)
        {
            TeleportState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The visibility check stops a second teleport while the player is still invisible from
        // the last one.
        if (other.gameObject.CompareTag("Player") && visibility)
        {
            TeleportState();
        }
    }

    void PatrolState()
    {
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

    void TeleportState()
    {
        // Without a specialPoint there is nowhere to send the player, so nothing happens.
        if (!specialPoint)
	    {
			return;
	    }
        
        Debug.Log("I made it here!");
        player.position = specialPoint.position;
        TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();
        // Three seconds of invisibility keep the drone from teleporting the player again on the
        // next frames.
        StartCoroutine (TempInvisibility(3f));
    }

    private IEnumerator TempInvisibility(float secondsToWait)
    {
        player.GetComponent<Hiding> ().visible = false;
        yield return new WaitForSeconds (secondsToWait);
        player.GetComponent<Hiding> ().visible = true;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawWireSphere (transform.position, sightRange);
    }
}
