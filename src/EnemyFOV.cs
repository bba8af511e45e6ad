/*
 * Gives an enemy a vision cone and shows it with a child spotlight. Every 0.2 seconds a coroutine
 * takes the look direction from HumanChaserController, turns the light to it, tests the cone, and
 * recolours the light: red when the target is seen, orange while the controller checks a lost
 * sighting, yellow otherwise. The controller reads the playerInSight flag kept here to start and
 * stop a chase, so both scripts must sit on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyFOV : MonoBehaviour
{
    public float viewRadius;
    [Range(0, 360)]
    public float viewAngle;
    public float meshResolution;
    
    public GameObject player;
    public LayerMask targetMask;
    public LayerMask obstructionMask;

    public bool playerInSight;
    private HumanChaserController controller;
    public Vector3 lookDirection;

    Light visionDisplay;
    
    [HideInInspector]
    private Vector3 directionToTarget;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        
        // The light is fetched even when inactive and then switched on. Its range is half again
        // the view radius, so a viewRadius of 10 lights out to 15.
        visionDisplay = GetComponentInChildren<Light>(true);
        visionDisplay.gameObject.SetActive(true);
        visionDisplay.color = Color.yellow;
        visionDisplay.range = viewRadius*1.5f;
        visionDisplay.spotAngle = viewAngle+2;

        controller = this.gameObject.GetComponent<HumanChaserController>();

        lookDirection = transform.forward;

        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        var wait = new WaitForSeconds(0.2f);

        while (true)
        {
            yield return wait;
            if (controller.isLookingAround)
            {
                lookDirection = controller.newLookDirection;
            }
            else
            {
                lookDirection = this.transform.forward;
            }
            visionDisplay.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up);

            CheckFOV();

            if (playerInSight)
            {
                visionDisplay.color = Color.red;
            }
            else if (controller.susChecking)
            {
                visionDisplay.color = new Color(0.9f, 0.5f, 0f);
            }
            else
            {
                visionDisplay.color = Color.yellow;
            }
        }
    }

    private void CheckFOV()
    {
        Collider[] rangeChecks = Physics.OverlapSphere(transform.position, viewRadius, targetMask);

        if (rangeChecks.Length != 0)
        {

            // Only the first collider returned inside the sphere is tested, whatever other targets
            // overlap it.
            Transform target = rangeChecks[0].transform;
            Vector3 directionToTarget = (target.position - transform.position).normalized;

            // The cone is measured on each side of the look direction, so a viewAngle of 90
            // accepts targets up to 45 degrees off it.
            if (Vector3.Angle(lookDirection, directionToTarget) < viewAngle / 2)
            {
                float distanceToTarget = Vector3.Distance(transform.position, target.position);

                // Any obstruction collider between the enemy and the target hides it.
                if (!Physics.Raycast(transform.position, directionToTarget, distanceToTarget, obstructionMask))
                {
                    if (!playerInSight)
                    {
                        playerInSight = true;
                    }
                }
                else
                {
                    playerInSight = false;
                }
            }
            else
            {
                playerInSight = false;
            }
        }
        else if (playerInSight)
        {
            playerInSight = false;
        }
    }

}
