/*
 * Physics-based player control. Single presses of W, A, S and D push the Rigidbody in world
 * directions. Space jumps only when a ground sphere check hits. Holding Shift turns those presses
 * into 90 degree rolls that run as a coroutine. isMoving blocks a new roll until the current one
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player_Movement : MonoBehaviour
{
    public float radiusToCheckGround = 2;
    public float playerScootSpeed = 100;
    public float jumpHeight = 10;
    public float playerRollSpeed = 5;
    public float rotateSpeedY = 100;

    bool groundedPlayer;
    bool isMoving;

    Rigidbody rb;

    [SerializeField]
    private LayerMask whatIsGround;

  
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }
    void Update()
    {

        ScootControls();

        // The ground check runs before JumpControls so a jump uses this frame's grounded state. It
        // is a sphere of radiusToCheckGround around the pivot against whatIsGround.
        groundedPlayer = Physics.CheckSphere(transform.position, radiusToCheckGround, whatIsGround);
        JumpControls();

        RollingControls();

    }
  
    public void RollVariables(Vector3 direction)
    {
        // The pivot is one unit ahead in the roll direction, and the axis is perpendicular to it:
        // for Vector3.forward, Cross(up, forward) gives (1, 0, 0), so the body tips over the X
        // axis.
        var newPosition = transform.position + direction;
        var axis = Vector3.Cross(Vector3.up, direction);

        StartCoroutine(Roll(newPosition, axis));
    }
    void ScootControls()
    { 
        // Q and R turn by rotateSpeedY degrees per second while held. With Shift held the
        // direction keys roll instead of scooting.
        bool rolling = Input.GetKey(KeyCode.LeftShift);
        // The forces use world axes, so W always pushes along +Z whatever rotation Q and R have
        // applied. In the else-if chain a direction press takes priority over Q or R in that
        // frame.
        if (Input.GetKeyDown("w") && !rolling)
        {
            rb.AddForce(Vector3.forward * playerScootSpeed);
            
        }else if (Input.GetKeyDown("a") && !rolling)
        {
            rb.AddForce(Vector3.left * playerScootSpeed);
           

        }else if (Input.GetKeyDown("s") && !rolling)
        {
            rb.AddForce(Vector3.back * playerScootSpeed);
            

        }else if (Input.GetKeyDown("d") && !rolling)
        {
            rb.AddForce(Vector3.right * playerScootSpeed);
            

        }else if (Input.GetKey("q"))
        {
            var pointOfRotation = transform.position;
            transform.RotateAround(pointOfRotation, Vector3.up, -rotateSpeedY * Time.deltaTime);
           

        }else if (Input.GetKey("r"))
        {
            var pointOfRotation = transform.position;
            transform.RotateAround(pointOfRotation, Vector3.up, rotateSpeedY * Time.deltaTime);


        }
    }
    void JumpControls()
    {
        if (Input.GetKeyDown("space") && groundedPlayer == true)
        {
            rb.AddForce(Vector3.up * jumpHeight, ForceMode.Impulse);
            
        }

    }

    void RollingControls()
    {
        if (!isMoving && Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown("w"))
            {
                RollVariables(Vector3.forward);

            }
            else if (Input.GetKeyDown("a"))
            {
                RollVariables(Vector3.left);

            }
            else if (Input.GetKeyDown("s"))
            {
                RollVariables(Vector3.back);

            }
            else if (Input.GetKeyDown("d"))
            {
                RollVariables(Vector3.right);
            }
        } 
    }

    IEnumerator Roll(Vector3 anchor, Vector3 axis)
    {
        isMoving = true;
        // With playerRollSpeed 5 the loop runs while i < 18, so it makes 18 steps of 5 degrees, or
        // 90 degrees. Each step waits at least 0.01 s.
        for (int i = 0; i < 90f / playerRollSpeed; ++i)
        {
            transform.RotateAround(anchor, axis, playerRollSpeed);
            yield return new WaitForSeconds(.01f);
        }
        isMoving = false;
    }

   
}
