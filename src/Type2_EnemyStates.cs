/*
 * Drives a NavMesh drone that patrols waypoints and reacts to seeing or touching the player
 * according to the HUD's green slip. With the slip it carries the player toward specialPoint.
 * Without it, RestartGameState shows the respawn screen when Awake found no DeathPoint-tagged
 * objects, and otherwise carries the player to one of those objects picked at random. The chosen
 * point is kept in deathPoint across frames and cleared by CarryProcess on release, so each
 * capture picks only once. Player motion plays no part: any sighting triggers these reactions.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Type2_EnemyStates : MonoBehaviour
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
    private int destPoint = 0;

    //used for special state
    [SerializeField] 
    public Transform specialPoint;
    [SerializeField] 
    public Transform carryPosition;
    private bool hasGreenPackingSlip;
    private GameObject HUDManager;
    private bool canNotCarry;
    /// <summary>
    /// Collected once in Awake; objects tagged DeathPoint later are not included.
    /// </summary>
    private GameObject[] deathPoints;
    /// <summary>
    /// Null between captures; set on the first CarryToDeathState call of a capture.
    /// </summary>
    private Transform deathPoint;

    //states for the player when he needs to be chased
    public float sightRange;  
    private bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    bool onceTraversed;

    private GameObject PopUp_Canvas;
    void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody>();
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
        deathPoints = GameObject.FindGameObjectsWithTag("DeathPoint");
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
        // Read each frame so CarryProcess can release the player in the middle of a carry.
        canNotCarry = player.GetComponent<Player_Evade_Control>().evade;
        hasGreenPackingSlip = HUDManager.GetComponent<HUD_Manager>().greenSlip;
        //if player is not in range and agent has fully traversed their path between current position and destination, restart the patrol
        if(playerInSight == false && !NMAgent.pathPending && NMAgent.remainingDistance < 0.5f)
        {
            PatrolState();
        }
        // Without the slip this runs every frame the player is in sight, steering toward the same
        // stored death point each time.
        if(playerInSight == true && hasGreenPackingSlip == false){
            RestartGameState();
        }
        if(playerInSight == true && hasGreenPackingSlip == true){
           CarryState();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(hasGreenPackingSlip == false)
            {
                RestartGameState();
            }
            else if(hasGreenPackingSlip == true)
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
            // In loop mode, 3 points give targets 0, 1, 2, 0 and so on through the modulo.
            destPoint = (destPoint + 1) % points.Length;
        }
        if(retraceSteps)
        {
            // Retrace mode walks up to the last index, sets onceTraversed, walks down to 0 and
            // clears it again.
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

    /// <summary>
    /// Picks a random DeathPoint once per capture and keeps it until CarryProcess lets the player go.
    /// </summary>
    void CarryToDeathState()
    {
        if(points.Length == 0)
        {
            return;
        }
        Debug.Log("I made it here!");
        if(deathPoint == null)
        {
            // The upper bound is excluded: 3 death points give 0, 1 or 2.
            int rand = Random.Range(0, deathPoints.Length);
            deathPoint = deathPoints[rand].transform;
        }
        NMAgent.destination = deathPoint.position;
        Debug.Log(deathPoint.position);
        CarryProcess(); 
    }

    public void CarryProcess()
    {
        // Grabs above 10 remaining and releases below 1; in between the player stays parented. An
        // evade releases at any distance.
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
            // Clearing the target lets the next capture roll a fresh death point.
            deathPoint = null;
            StartCoroutine(TempInvisibility());
        }
        else if(canNotCarry == true)
        {      
            Debug.Log("I got loose");
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            deathPoint = null;
            StartCoroutine(TempInvisibility());  
        }
    }

    void RestartGameState()
    {
        // Only the death point count picks the outcome, because both branches require no slip.
        if(!hasGreenPackingSlip && deathPoints.Length == 0)
        {
            PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
        }
        else if(!hasGreenPackingSlip && deathPoints.Length != 0)
        {
            CarryToDeathState();
        }
    }

    void OnDrawGizmosSelected()
    {
        //allows us to see visually the area of visible detection
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }

    IEnumerator TempInvisibility()
    {
        // While hidden, the sight test fails, so the drone stops re-grabbing the player it just
        // dropped.
        player.GetComponent<Hiding>().visible = false;
        // Five seconds hidden after any release.
        yield return new WaitForSeconds(5f);
        player.GetComponent<Hiding>().visible = true;
    }
}
