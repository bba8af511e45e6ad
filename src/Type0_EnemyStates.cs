/*
 * Drives a NavMesh drone that patrols waypoints, chases a moving player, teleports them away or
 * carries them toward specialPoint, choosing anew every frame in Update. Update reads the player's
 * Hiding visibility, a sight sphere, an optional chase sphere, the player rigidbody's speed, the
 * HUD's blueSlip flag and the player's evade flag. It then runs each matching branch in turn, so a
 * later branch can overwrite a destination set earlier in the same frame. Touching the player
 * shows the respawn screen without a blue slip and starts the carry with one. Teleports and
 * releases start TempInvisibility, which blinds the sight check for a few seconds.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Type0_EnemyStates : MonoBehaviour
{
    private NavMeshAgent NMAgent;
    private GameObject playerGO;
    private Transform player;
    private Rigidbody playerRb;
    public LayerMask whatIsGround, whatIsPlayer;
    private bool visibility = true;
    public GameObject E_To_Evade_UI;

    //used for our patrol state
    [SerializeField] 
    public Transform[] points;
    /// <summary>
    /// Index of the next patrol point: wraps around in loop mode, and walks back and forth when
    /// retraceSteps is set.
    /// </summary>
    private int destPoint = 0;

    //used for special state
    [SerializeField] 
    public Transform specialPoint;
    [SerializeField] 
    public Transform carryPosition;
    private bool hasBluePackingSlip;
    private GameObject HUDManager;
    private bool canNotCarry;

    //chase range
    public float chaseRange = 70f;

    //states for the player when he needs to be chased
    public float sightRange;  
    public bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    /// <summary>
    /// True while a retrace patrol is walking back toward index 0.
    /// </summary>
    bool onceTraversed;
    public bool shouldChase;
    /// <summary>
    /// Only refreshed while shouldChase is true; if shouldChase is turned off it keeps its last
    /// value.
    /// </summary>
    private bool playerInChaseRange;

    private GameObject TeleportPopUp_Manager;
    public GameObject TeleportPoint;

    private GameObject PopUp_Canvas;
    void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody>();
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");
        PopUp_Canvas = GameObject.FindGameObjectWithTag("PopUpCanvas");
        E_To_Evade_UI.SetActive(false);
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
        }
        canNotCarry = player.GetComponent<Player_Evade_Control>().evade;
        hasBluePackingSlip = HUDManager.GetComponent<HUD_Manager>().blueSlip;
        // Any axis above 0.4 in either direction counts as moving: (0.3, 0, 0.3) is still, while
        // (0, -0.5, 0) is moving, so falling counts.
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
        // A still player inside chase range lets the drone carry on patrolling once it reaches its
        // current target.
        if(playerInChaseRange == true && playerIsMoving == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f){
            PatrolState();
        }
        //if player is not in range and agent has fully traversed their path between current position and destination, restart the patrol
        if(playerInSight == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
        {
            PatrolState();
        }
        //state for first engaging enemy - she evades with no slip and picks you up with a slip
        if(playerInSight == true && playerIsMoving == true && hasBluePackingSlip == false){
            // TeleportState hides the player for 3 seconds, which makes playerInSight false on the
            // following frames and stops it firing again at once.
            TeleportState();
        }
        // With the slip, movement does not matter: CarryState runs on every frame the player is in
        // sight.
        if(playerInSight == true && hasBluePackingSlip == true){
           CarryState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(hasBluePackingSlip == false)
            {
                RestartGameState();
            }
            else if(hasBluePackingSlip == true)
            {
                CarryState();
            }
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
            NMAgent.destination = points[destPoint].position;
            destPoint = (destPoint + 1) % points.Length;
        }
        if(retraceSteps)
        {
            // Retrace with 3 points sends targets 0, 1, 2 (flag set, index 1), then 1, 0 (flag
            // cleared, index 1), then 1, 2 and so on; Max and Min hold the index at 0 when there
            // is a single point.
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

    void CarryState()
    {
        if(points.Length == 0)
        {
            return;
        }
        NMAgent.destination = specialPoint.position;
        CarryProcess(); 
    }

    public void CarryProcess()
    {
        // The carry depends on the path left: above 10 the player is parented to carryPosition and
        // snapped onto it, below 1 they are released, and from 1 to 10 nothing changes, so they
        // ride along. An evade releases at any distance. For example, 15 grabs, 5 keeps and 0.8
        // drops.
        if(NMAgent.remainingDistance > 10 && canNotCarry == false)
        {
            player.SetParent(carryPosition);
            player.position = carryPosition.position;
            // Locks rotation on every axis while carried; position is left free.
            playerRb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            E_To_Evade_UI.SetActive(true);
        }
        else if(NMAgent.remainingDistance < 1 && canNotCarry == false)
        {
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            // Five seconds hidden make the sight check fail, so the drone does not grab the player
            // again at once.
            StartCoroutine(TempInvisibility(5f));  
        }
        else if(canNotCarry == true)
        {
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            StartCoroutine(TempInvisibility(5f));  
        }
    }

    void ChaseState()
    {
        // The tier is set by the fastest velocity component, whatever its sign: under 1, 3 or 6,
        // else 6 and over.
        if(Mathf.Abs(playerRb.velocity.x) < 1 && Mathf.Abs(playerRb.velocity.y) < 1 && Mathf.Abs(playerRb.velocity.z) < 1)
        {
            NMAgent.speed = 7;
            // Aims at a point offset by (-5, 0, -5): a player at (10, 0, 10) draws the drone to
            // (5, 0, 5), and within 5 of that point PatrolState takes over.
            NMAgent.destination = player.position - new Vector3(5, 0, 5);
            if(NMAgent.remainingDistance < 5)
            {
                PatrolState();
            }
        }
        else if(Mathf.Abs(playerRb.velocity.x) < 3 && Mathf.Abs(playerRb.velocity.y) < 3 && Mathf.Abs(playerRb.velocity.z) < 3)
        {
            // Update only calls this when some axis exceeds 0.4, so the first tier covers 0.4 to
            // 1. Examples: (2, 0, 0.5) gives speed 6, (4, 0, 0) gives 8 and (7, 0, 0) gives 12.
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

    void RestartGameState()
    {
        PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
    }

    void TeleportState()
    {
        // The player's transform is moved straight to TeleportPoint before the pop-up is shown.
        player.position = TeleportPoint.transform.position;
        TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();
        StartCoroutine(TempInvisibility(3f));
    }

    void OnDrawGizmosSelected()
    {
        //allows us to see visually the area of visible detection
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, chaseRange);
    }

    /// <summary>
    /// Calls overlap without cancelling each other: a 3-second hide started at 0 and a 5-second
    /// hide started at 1 make the player visible again at 3.
    /// </summary>
    IEnumerator TempInvisibility(float secondsToWait)
    {
        //hides the player for a specific amount of time, then makes them visible again
        player.GetComponent<Hiding>().visible = false;
        yield return new WaitForSeconds(secondsToWait);
        player.GetComponent<Hiding>().visible = true;
    }
}
