/*
 * Drives a NavMesh drone that patrols waypoints, teleports a player it sees moving without the
 * HUD's red slip, and carries a player it sees holding that slip toward specialPoint. Update
 * re-reads the player's visibility, evade flag and velocity every frame, then runs each matching
 * branch in order. Contact in the trigger shows the respawn screen without the red slip and starts
 * the carry with it. Teleports and releases hide the player through TempInvisibility, so the sight
 * sphere stops finding them for a few seconds.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Type1_EnemyStates : MonoBehaviour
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
    /// Next patrol index: loops with modulo, or with retraceSteps walks out to the last point and
    /// back.
    /// </summary>
    private int destPoint = 0;

    //used for special state
    [SerializeField] 
    public Transform specialPoint;
    [SerializeField] 
    public Transform carryPosition;
    private bool hasRedPackingSlip;
    private GameObject HUDManager;
    private bool canNotCarry;

    //states for the player when he needs to be chased
    public float sightRange;  
    private bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    /// <summary>
    /// Set on reaching the last point in retrace mode and cleared on returning to 0.
    /// </summary>
    bool onceTraversed;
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
        hasRedPackingSlip = HUDManager.GetComponent<HUD_Manager>().redSlip;
        // Any axis above 0.4 either way counts as moving, so (0, 0, -0.6) is moving but (0.3, 0.3,
        // 0.3) is not.
        if(Mathf.Abs(playerRb.velocity.x) > 0.4 || Mathf.Abs(playerRb.velocity.z) > 0.4 || Mathf.Abs(playerRb.velocity.y) > 0.4)
        {
            playerIsMoving = true;
        }
        else{
            playerIsMoving = false;
        }
        //if player is not in range and agent has fully traversed their path between current position and destination, restart the patrol
        if(playerInSight == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
        {
            PatrolState();
        }
        //state for first engaging enemy - she evades with no slip and picks you up with a slip
        if(playerInSight == true && playerIsMoving == true && hasRedPackingSlip == false){
            TeleportState();
        }
        // The carry runs every frame the player is in sight, whether or not they move.
        if(playerInSight == true && hasRedPackingSlip == true){
           CarryState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(hasRedPackingSlip == false)
            {
                RestartGameState();
            }
            else if(hasRedPackingSlip == true)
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
            // With two points the targets go 0, then 1 (flag set, index 0), then 0 (flag cleared,
            // index 1), then 1 and so on; the middle-point branch never fires.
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
        Debug.Log("I made it here!");
        NMAgent.destination = specialPoint.position;
        CarryProcess(); 
    }

    public void CarryProcess()
    {
        // With more than 10 left the player is parented and snapped to carryPosition; below 1 they
        // are let go; between 1 and 10 without an evade nothing changes and they stay attached.
        if(NMAgent.remainingDistance > 10 && canNotCarry == false)
        {
            player.SetParent(carryPosition);
            player.position = carryPosition.position;
            playerRb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            E_To_Evade_UI.SetActive(true);
        }
        else if(NMAgent.remainingDistance < 1 && canNotCarry == false)
        {
            Debug.Log("Let me go!");
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            StartCoroutine(TempInvisibility(5f));  
        }
        else if(canNotCarry == true)
        {
            Debug.Log("I got loose");
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            // An evade releases at any distance, and five seconds of invisibility stop an
            // immediate recapture.
            StartCoroutine(TempInvisibility(5f));  
        }
    }

    void RestartGameState()
    {
        // The slip is checked again here, so a call made while holding the red slip does nothing.
        if(!hasRedPackingSlip)
        {
            PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
        }
    }

    void TeleportState()
    {
        Debug.Log("I made it here!");
        // Moves the player's transform directly, then shows the pop-up and hides them for 3
        // seconds.
        player.position = TeleportPoint.transform.position;
        TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();
        StartCoroutine(TempInvisibility(3f));
    }

    void OnDrawGizmosSelected()
    {
        //allows us to see visually the area of visible detection
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }

    /// <summary>
    /// Each call restores visibility when its own wait ends, so an earlier, shorter call can cut a
    /// longer hide short.
    /// </summary>
    IEnumerator TempInvisibility(float secondsToWait)
    {
        //hides the player for a specific amount of time, then makes them visible again
        player.GetComponent<Hiding>().visible = false;
        yield return new WaitForSeconds(secondsToWait);
        player.GetComponent<Hiding>().visible = true;
    }
}
