/*
 * Drives a NavMesh drone that patrols waypoints, can chase a moving player inside chaseRange, and
 * teleports the player to a random special point when it sees them moving or touches them. Update
 * rebuilds its view of the player every frame from the Hiding flag, the sight and chase spheres
 * and the player rigidbody's speed, then runs each matching branch in order. TeleportState starts
 * a 3-second TempInvisibility, which turns off the sight check and so stops the teleport repeating
 * at once.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Type3_EnemyStates : MonoBehaviour
{
    private NavMeshAgent NMAgent;
    private GameObject playerGO;
    private Transform player;
    private Rigidbody playerRb;
    public LayerMask whatIsGround, whatIsPlayer;
    private bool visibility = true;

    //used for our patrol state
    [SerializeField] 
    public Transform[] points;
    private int destPoint = 0;

    //used for special state
    [SerializeField] 
    public Transform[] specialPoints;
    /// <summary>
    /// Holds the last randomly chosen teleport index; it does not advance in order.
    /// </summary>
    private int destPointSpecial = 0;
    private GameObject HUDManager;
    private GameObject TeleportPopUp_Manager;

    //chase range
    public float chaseRange = 70f;

    //states for the player when he needs to be chased
    public float sightRange;  
    public bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    bool onceTraversed;
    public bool shouldChase;
    /// <summary>
    /// Keeps the result of the last check while shouldChase is false.
    /// </summary>
    private bool playerInChaseRange;

    void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody>();
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");
    }

     private void Start()
    {
        AudioManager.Instance.Play("DroneMovement");
    }

    void Update()
    {
        player = playerGO.transform;
        visibility = player.GetComponent<Hiding>().visible;
        if (visibility == true)
        {
            playerInSight = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
        }
        else if (visibility == false)
        {
            playerInSight = false;
            // While the player is hidden, the drone heads every frame for points[destPoint], the
            // next waypoint, so points must not be empty here.
            NMAgent.destination = points[destPoint].position;
        }
        // Any axis above 0.4 either way counts as moving: (0.5, 0, 0) is moving, (0.2, 0.2, 0.2)
        // is not.
        if(Mathf.Abs(playerRb.velocity.x) > 0.4 || Mathf.Abs(playerRb.velocity.z) > 0.4 || Mathf.Abs(playerRb.velocity.y) > 0.4)
        {
            playerIsMoving = true;
        }
        else{
            playerIsMoving = false;
        }

        //check for chase range
        if(shouldChase == true)
        {
            playerInChaseRange = Physics.CheckSphere(transform.position, chaseRange, whatIsPlayer);
        }

        //if player is not moving, then the chase state stays deactivated
        if(playerInChaseRange == true && playerIsMoving == true && visibility == true){
            ChaseState();
        }
        // Resumes the patrol once the agent arrives while the player stands still in chase range.
        if(playerInChaseRange == true && playerIsMoving == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f){
            PatrolState();
        }
        //if player is not in range and agent has fully traversed their path between current position and destination, restart the patrol
        if(playerInSight == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
        {
            PatrolState();
        }
        //teleports the player away when spotted moving
        if(playerInSight == true && playerIsMoving == true){
            TeleportState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Touch teleports the player whatever their motion or visibility.
        if(other.gameObject.CompareTag("Player"))
        {
            TeleportState();
        }

    }

    void PatrolState()
    {
        if(points.Length == 0)
        {
            return;
        }
        if(!retraceSteps)
        {
            // In loop mode, 3 points give targets 0, 1, 2, 0 and so on.
            NMAgent.destination = points[destPoint].position;
            destPoint = (destPoint + 1) % points.Length;
        }
        if(retraceSteps)
        {
            // Retrace mode walks up to the last index, sets onceTraversed, walks back to 0 and
            // clears it.
            if(destPoint < (points.Length - 1) && !onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                destPoint++;
            }
            else if(destPoint == (points.Length - 1) && !onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = true;
                destPoint = Mathf.Max(destPoint - 1, 0);
            }
            else if(destPoint < (points.Length - 1) && destPoint > 0 && onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                destPoint--;
            }
            else if(destPoint == 0 && onceTraversed)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = false;
                destPoint = Mathf.Min(destPoint + 1, points.Length - 1);
            }
        }
    }

    void TeleportState()
    {
        // With no special points, neither sight nor contact does anything to the player.
        if(specialPoints.Length == 0)
        {
            return;
        }
        // Picks at random each time: 4 special points give 0 to 3, and the same point can repeat.
        destPointSpecial = Random.Range(0, specialPoints.Length);
        player.position = specialPoints[destPointSpecial].position;
        TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();
        StartCoroutine(TempInvisibility(3f));
    }

    void ChaseState()
    {
        // Only a player with every velocity component below 1 gets this slow offset approach; the
        // fastest component, whatever its sign, picks the faster tiers.
        if(Mathf.Abs(playerRb.velocity.x) < 1 && Mathf.Abs(playerRb.velocity.y) < 1 && Mathf.Abs(playerRb.velocity.z) < 1)
        {
            NMAgent.speed = 7;
            // For a player at (10, 0, 10) the target is (5, 0, 5); within 5 of it PatrolState
            // advances the route until a later chase call replaces the target.
            NMAgent.destination = player.position - new Vector3(5, 0, 5);
            if(NMAgent.remainingDistance < 5)
            {
                PatrolState();
            }
        }
        else if(Mathf.Abs(playerRb.velocity.x) < 3 && Mathf.Abs(playerRb.velocity.y) < 3 && Mathf.Abs(playerRb.velocity.z) < 3)
        {
            // Examples: (2, 0, 0.5) gives speed 6, (4, 0, 0) gives 8 and (7, 0, 0) gives 12.
            NMAgent.speed = 6;
            NMAgent.destination = player.position;
        }
        else if(Mathf.Abs(playerRb.velocity.x) < 6 && Mathf.Abs(playerRb.velocity.y) < 6 && Mathf.Abs(playerRb.velocity.z) < 6)
        { 
            NMAgent.speed = 8;
            NMAgent.destination = player.position;
        }
        else if(Mathf.Abs(playerRb.velocity.x) >= 6 || Mathf.Abs(playerRb.velocity.y) >= 6 || Mathf.Abs(playerRb.velocity.z) >= 6)
        {  
            NMAgent.speed = 12;
            NMAgent.destination = player.position;
        }   
    }

    IEnumerator TempInvisibility(float secondsToWait)
    {
        // Overlapping calls each restore visibility when their own wait ends.
        player.GetComponent<Hiding>().visible = false;
        yield return new WaitForSeconds(secondsToWait);
        player.GetComponent<Hiding>().visible = true;
    }

    void OnDrawGizmosSelected()
    {
        //allows us to see visually the area of visible detection
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, chaseRange);
    }
}
