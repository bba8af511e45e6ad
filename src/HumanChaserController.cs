/*
 * Drives a NavMesh enemy through patrol, chase, search and look-around states from one coroutine
 * that ticks every 0.1 seconds. Sight comes from the EnemyFOV on the same object. A new sighting
 * plays a pause and a surprise animation before a faster chase. Losing sight sends the enemy to
 * where the player stood, then turns its gaze left and right. EnemyFOV reads isLookingAround,
 * newLookDirection and susChecking back to aim and colour its cone, and touching the player opens
 * the respawn screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HumanChaserController : MonoBehaviour
{
    private GameObject player;
    private NavMeshAgent agent;
    private bool inChase;
    private float originalSpeed;

    private Vector3 startPoint;
    private GameObject parent;
    private Transform[] childTransforms;
    private Transform[] lPoints;
    private Vector3 destination;
    [HideInInspector]
    public bool wasInChase;
    private EnemyFOV fovScript;
    [HideInInspector]
    public bool susChecking;
    private Vector3 lastKnownPlayerPOS;
    private Animator anim;
    [HideInInspector]
    public bool isLookingAround;
    [HideInInspector]
    public Vector3 newLookDirection;


    GameObject PopUp_Canvas;
    
    void Start()
    {
        PopUp_Canvas = GameObject.FindGameObjectWithTag("PopUpCanvas");
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player");

        startPoint = transform.position;
        fovScript = gameObject.GetComponent<EnemyFOV>();
        anim  = GetComponentInChildren<Animator>();

        originalSpeed = agent.speed;

        parent = transform.parent.gameObject;

        childTransforms = parent.GetComponentsInChildren<Transform>();

        // If several children are named lPoints, the last one found wins.
        foreach(Transform child in childTransforms)
        {
            if (child.gameObject.name == "lPoints")
            {
                // GetComponentsInChildren puts the lPoints object itself first, which is why
                // Patrol draws indices from 1.
                lPoints = child.gameObject.GetComponentsInChildren<Transform>();
            }
        }

        wasInChase = false;
        susChecking = false;
        isLookingAround = false;

        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        var wait = new WaitForSeconds(0.1f);

        while (true)
        {
            yield return wait;

            // Holds the previous tick's sighting, so the block below runs only on the tick the
            // player is first seen.
            bool changeInChase = inChase;
            inChase = fovScript.playerInSight;

            if (inChase)
            {
                if (changeInChase != inChase)
                {
                    SetAnim("suprise");
                    AudioManager.Instance.Play("Enemy Spotted");
                    if (isLookingAround)
                    {
                        transform.LookAt(player.transform.position);
                        transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
                        isLookingAround = false;
                    }
                    // These real-time waits hold the loop for a second before the chase. Speed
                    // then rises by half, for example from 4 to 6, and the lost-sight branch
                    // resets it to originalSpeed.
                    yield return new WaitForSecondsRealtime(0.5f);
                    
                    agent.destination = this.transform.position;
                    yield return new WaitForSecondsRealtime(0.5f);
                    agent.speed = agent.speed*1.5f;

                    SetAnim("isRunning");
                }
                
                
                agent.destination = player.transform.position;
                wasInChase = true;

            }
            else if (wasInChase || susChecking)
            {
                agent.speed = originalSpeed;
                // Keeps the search going on later ticks after susCheck clears wasInChase.
                susChecking = true;
                
                susCheck();
            }
            else if (!susChecking)
            {
                if (!isLookingAround)
                {
                    Patrol();
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
        }
    }
    
    void Patrol()
    {
        SetAnim("isWalking");
        if (agent.remainingDistance < 0.2)
        {
            // Integer Random.Range excludes its upper bound, so four waypoints (Length 5) give
            // indices 1 to 4.
            destination = lPoints[Random.Range(1, lPoints.Length)].position;
            agent.destination = destination;
        }
        else
        {
            agent.destination = destination;
        }
    }

    void susCheck()
    {
        
        if (wasInChase)
        { 
            AudioManager.Instance.Play("Enemy sus");
            // The player's position is taken once, on the first tick without sight, and becomes
            // the search target.
            lastKnownPlayerPOS = player.transform.position;
            wasInChase = false;
            agent.destination = lastKnownPlayerPOS;
            SetAnim("isWalking");

        }

        if (agent.remainingDistance < 0.2)
        {
            susChecking = false;
            // Clearing susChecking first sends later ticks to the patrol branch, which idles while
            // isLookingAround is set.
            StartCoroutine(lookAround());
        }
    }

    void SetAnim(string animID)
    {
        // Both movement bools are cleared first, so at most one stays on; any other ID fires as a
        // trigger.
        anim.SetBool("isWalking", false);
        anim.SetBool("isRunning", false);
        if (animID == "isWalking" || animID == "isRunning")
        {
           anim.SetBool(animID, true); 
        }
        else
        {
            anim.SetTrigger(animID);
        }
        
    }

    IEnumerator lookAround()
    {
        AudioManager.Instance.Play("Enemy Start");
        isLookingAround = true;
        // Each look direction comes from the enemy's facing at that moment: ahead, then left, then
        // right, half a second apart.
        newLookDirection = transform.forward;

        SetAnim("lookAround");
        agent.destination = this.transform.position;

        yield return new WaitForSecondsRealtime(0.5f);
        newLookDirection = -transform.right;
        yield return new WaitForSecondsRealtime(0.5f);
        newLookDirection = transform.right;
        yield return new WaitForSecondsRealtime(0.5f);
        isLookingAround = false;

        yield return null;
    }
    
}
