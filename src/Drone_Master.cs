/*
 * Drives a drone that patrols a list of points on a NavMesh, carries the player to a special
 * point, or teleports them. SightRange_VisibleCheck reads the player's Hiding and
 * Player_Evade_Control flags, and it is the only place the player Transform is assigned. It must
 * therefore run before CarryProcess or TeleportState touch the player. While carried, the player
 * is parented to carryPosition and its Rigidbody position is frozen. Release, by arrival or by
 * evading, undoes both and starts a 5 second invisibility. While the player is invisible, the
 * sight check sends the drone back to its current patrol point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Drone_Master : MonoBehaviour
{
    NavMeshAgent NMAgent;

    GameObject playerGO;
    Transform player;
    Rigidbody playerRb;

    public LayerMask whatIsGround;
    public LayerMask whatIsPlayer;

    public GameObject E_To_Evade_UI;

    [SerializeField]
    public Transform[] points;
    int destPoint = 0;
    [SerializeField]
    public Transform specialPoint;
    [SerializeField]
    public Transform carryPosition;

    bool canNotCarry;

    GameObject TeleportPopUp_Manager;

    public float sightRange;
    private bool visibility = true;
    private bool playerInSight, playerIsMoving;
    public bool retraceSteps;
    private bool onceTraversed = false;

    /// <summary>
    /// The player is found by the object name "Player", not by tag.
    /// </summary>
    private void Awake()
    {
        NMAgent = GetComponent<NavMeshAgent>();
        playerGO = GameObject.Find("Player");
        playerRb = playerGO.GetComponent<Rigidbody>();
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");

        E_To_Evade_UI.SetActive(false);

    }

    void Start()
    {
        
    }
    public void SightRange_VisibleCheck()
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
            // A hidden player sends the agent back toward the patrol point it is currently heading
            // for, without advancing destPoint.
            NMAgent.destination = points[destPoint].position;
        }
        // canNotCarry mirrors the player's evade flag and is what lets CarryProcess release the
        // player.
        canNotCarry = player.GetComponent<Player_Evade_Control>().evade;
            
        

        

    }

    /// <summary>
    /// Sets the next agent destination each time it is called. With no points it does nothing.
    /// </summary>
    public void PatrolState()
    {
        if (points.Length == 0)
        {
            return;
        }

        if (retraceSteps == false)
        {
            NMAgent.destination = points[destPoint].position;

            // The modulo wraps the index: with 3 points, destPoint goes 0, 1, 2, 0, and so on.
            destPoint = (destPoint + 1) % points.Length;
        }

        // This branch ping-pongs along the points. With 3 points the destinations run 0, 1, 2, 1,
        // 0, 1, 2, and onceTraversed flips at each end. With 1 point the Max and Min clamps keep
        // destPoint at 0.
        if (retraceSteps == true)
        {
            if (destPoint < points.Length - 1 && onceTraversed == false)
            {
                NMAgent.destination = points[destPoint].position;
                destPoint = destPoint + 1;
            }
            else if (destPoint == points.Length - 1 && onceTraversed == false)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = true;
                destPoint = Mathf.Max(destPoint - 1, 0);
            }
            else if (destPoint < points.Length - 1 && destPoint > 0 && onceTraversed == true)
            {
                NMAgent.destination = points[destPoint].position;
                destPoint = destPoint - 1;
            }
            else if (destPoint == 0 && onceTraversed == true)
            {
                NMAgent.destination = points[destPoint].position;
                onceTraversed = false;
                destPoint = Mathf.Min(destPoint + 1, points.Length - 1);
            }
        }

    
      
    }

    
    public void CarryState()
    {
        if (points.Length == 0)
        {
            return;
        }

        Debug.Log("I made it here!");

        NMAgent.destination = specialPoint.position;

        CarryProcess();
    }

    /// <summary>
    /// The player is lifted at 20 units per second while the agent is more than 10 units from its
    /// destination. The player is released once the agent is within 1 unit. Between 1 and 10 units
    /// nothing changes, so the player stays parented. An evade releases the player at any distance.
    /// </summary>
    public void CarryProcess()
    {
        if (NMAgent.remainingDistance > 10f && canNotCarry == false)
        {
            player.SetParent(carryPosition);
            player.position = Vector3.MoveTowards(player.position, carryPosition.position, 20 * Time.deltaTime);

            // Once the player is within 0.2 units below the carry height, it snaps to
            // carryPosition. The first constraint assignment replaces any earlier constraints,
            // including rotation freezes.
            if (player.position.y >= carryPosition.position.y - .2f)
            {
                player.position = carryPosition.position;
                // X, Z and Y are frozen together.
                playerRb.constraints = RigidbodyConstraints.FreezePositionX;
                playerRb.constraints |= RigidbodyConstraints.FreezePositionZ;
                playerRb.constraints |= RigidbodyConstraints.FreezePositionY;
            }
            
            E_To_Evade_UI.SetActive(true);

        } else if (NMAgent.remainingDistance < 1 && canNotCarry == false)
        {
            Debug.Log("Let me go!");

            // Unparenting and setting the constraints to None clears every freeze, rotation
            // freezes included.
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            StartCoroutine(TempInvisibility(player));
        }
        else if (canNotCarry == true)
        {
            Debug.Log("I got loose");
            player.SetParent(null);
            playerRb.constraints = RigidbodyConstraints.None;
            E_To_Evade_UI.SetActive(false);
            StartCoroutine(TempInvisibility(player));
        }
    }

   

    public void TeleportState(Transform[] specialPoints, int destPointSpecial)
    {
        if (specialPoints.Length == 0)
        {
            return;
        }

        // The incoming destPointSpecial is replaced by a random index from 0 up to, but not
        // including, the array length.
        destPointSpecial = Random.Range(0, specialPoints.Length);
        player.position = specialPoints[destPointSpecial].position;
        TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();

    }

    public void RespawnGameState()
    {
        GameObject.FindGameObjectWithTag("PopUpCanvas").GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
    }

    /// <summary>
    /// Flips Hiding.visible off for 5 seconds of scaled game time. During that time the drone's
    /// sight check treats the player as out of sight.
    /// </summary>
    public IEnumerator TempInvisibility(Transform playerTransform)
    {
        playerTransform.GetComponent<Hiding>().visible = false;
        yield return new WaitForSeconds(5);
        playerTransform.GetComponent<Hiding>().visible = true;
    }

}
