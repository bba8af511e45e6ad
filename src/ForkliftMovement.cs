/*
 * Drives a forklift in a loop through the stop objects in forkLiftStops. Each frame it moves
 * toward the current stop and eases its rotation. On arrival it starts a coroutine that stops the
 * forklift, plays the lift and idle animations, and then restores its speed, while currentPos
 * moves on to the next stop and wraps back to the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForkliftMovement : MonoBehaviour
{
    public GameObject[] forkLiftStops;
    public GameObject Player;
    public Animator Lifted;
     

    int currentPos;
    float speed = 2;
    float flsRadius = 1;
    public GameObject forkLift_Mover;

    Transform tempTrans;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces any Animator set in the Inspector with the one on this object.
        Lifted = GetComponent<Animator>();
        AudioManager.Instance.Play("Forklift Ambient");
    }

        // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, forkLiftStops[currentPos].transform.position, Time.deltaTime * speed); //position you are currently at, position you're going towards, how fast you go

        // The look direction runs from the next stop to the current one. The modulo keeps the
        // index valid at the last stop: with 4 stops and currentPos 3, it uses stop 0.
        var rotation = Quaternion.LookRotation(forkLiftStops[currentPos].transform.position - forkLiftStops[(currentPos + 1) % forkLiftStops.Length].transform.position);
       // Time.deltaTime / 2 as the lerp factor turns the forklift gradually over many frames
       // instead of snapping it.
       transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime / 2);

        if (Vector3.Distance(forkLiftStops[currentPos].transform.position, transform.position) < flsRadius)
        {
            // Arrival means being within 0.1 units (flsRadius 1 minus 0.9). Because currentPos
            // moves on in the same step, the coroutine starts only once per stop.
            if (Vector3.Distance(forkLiftStops[currentPos].transform.position, transform.position) < flsRadius - .9f)
            {
                StartCoroutine(UpdateLiftTarget());
                currentPos++;
            }
            // The wrap happens in the same frame as the increment, so the next frame never indexes
            // past the end.
            if (currentPos >= forkLiftStops.Length)
            {
                currentPos = 0;
            }

        }

    }

        /// <summary>
        /// The pause lasts 8 + 10 + 8 = 26 seconds in all, with speed 0 throughout, so MoveTowards
        /// holds the forklift in place until speed returns to 2.
        /// </summary>
        public IEnumerator UpdateLiftTarget()
    {
        speed = 0;
        yield return new WaitForSeconds(8);
        Lifted.Play("Lifted");

        yield return new WaitForSeconds(10);
        Lifted.Play("Idle");

        yield return new WaitForSeconds(8);
        speed = 2;



    }
}
