/*
 * Moves a ground-based rigidbody player. Input is rotated by the camera's yaw and applied as force
 * above the centre, but only while grounded. Horizontal speed and spin are capped. Jumps are
 * allowed while grounded or within a coyote window after leaving Ground, provided a downward ray
 * finds ground. Collisions tagged Ground, Soft and Spring keep the grounded flag, the coyote time,
 * the landing sounds and, for Spring, the jump height up to date.
 */
using UnityEngine;

public class Player_Movement_V2 : MonoBehaviour
{
    public float moveForce = 500.0f;
    public float jumpForce = 500.0f;

    float moveCooldown = 0.7f;
    bool canMove = true;

    public float originalCoyoteTime = 0.4f;
    private float coyoteTime;

    public Camera cam;

    private Rigidbody rb;
    private Collider pCollider;

    public float velocityCap = 3f;


    private bool isGrounded;
    private float timeLeftGrounded;
    public LayerMask groundMask;

    // Start is called before the first frame update
    void Start()
    {
        coyoteTime = originalCoyoteTime;

        rb = transform.GetComponent<Rigidbody>();
        pCollider = transform.GetComponent<Collider>();
        Cursor.lockState = CursorLockMode.Locked; //locks cursor to screen
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = getInputDirection();

        // Input must exceed 0.1 in magnitude and the player must be grounded. Axes of (0.05, 0.05)
        // give about 0.07, so there is no push, and there is no steering in the air.
        canMove = direction.magnitude > 0.1f && isGrounded;

        if (canMove)
        {
            move(direction);
        }

        if (Input.GetKeyDown("space"))
        {
            // timeLeftGrounded is set only when leaving Ground. If the player left at t = 10 with
            // a coyote time of 0.4, a press at t = 10.3 still jumps.
            if (Time.time < timeLeftGrounded + coyoteTime || isGrounded)
            {
                // The window closes on any press that passes here, even if the ray below misses.
                // After that, only isGrounded allows a jump until a landing restores coyoteTime.
                coyoteTime = 0;
                RaycastHit outputHit;
                // The ray checks groundMask up to 4 units down and ignores triggers. Without a
                // hit, no jump happens.
                if (Physics.Raycast(transform.position, Vector3.down, out outputHit, 4f, groundMask, QueryTriggerInteraction.Ignore))
                {
                    jump();
                }
            }
        }
    }

    private void move(Vector3 direction)
    {
        // Atan2(x, z) gives the input angle from forward, and the camera yaw is added to it. For
        // example, input (1, 0, 0) gives 90 degrees, plus a camera yaw of 30 gives 120.
        float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.transform.eulerAngles.y;
        Vector3 moveDirection = (Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward).normalized;
        // The force is applied 2 units above the centre, so pushing also tends to roll the body.
        rb.AddForceAtPosition(moveDirection * moveForce * Time.deltaTime,
                              new Vector3(transform.position.x,
                              transform.position.y + 2,
                              transform.position.z));



        // The test uses the full speed, but only the horizontal part is clamped and vertical speed
        // is kept. For example, (3, 0, 4) has a speed of 5, which is over 3, so it becomes (1.8,
        // 0, 2.4).
        if (rb.velocity.magnitude > velocityCap)
        {
            Vector3 velocityClamped = Vector3.ClampMagnitude(new Vector3(rb.velocity.x, 0, rb.velocity.z), velocityCap);
            rb.velocity = new Vector3(velocityClamped.x, rb.velocity.y, velocityClamped.z);
        }

        if (rb.angularVelocity.magnitude > velocityCap)
        {
            rb.angularVelocity = Vector3.ClampMagnitude(rb.angularVelocity, velocityCap);
        }
    }

    private void jump()
    {
        // Random.Range(0, 10) returns 0 to 9, and five of those ten are even, so each jump sound
        // plays about half the time.
        if (Random.Range(0, 10) % 2 == 0)
        {
            AudioManager.Instance.Play("Jumping");
        }
        else
        {
            AudioManager.Instance.Play("Jumping2");
        }
        
        // jumpForce is set directly as the upward speed, not applied as a force. Standing on a
        // Spring sets it to 50, and leaving a Spring sets it to 15, which then holds for later
        // jumps.
        rb.velocity = new Vector3(rb.velocity.x, jumpForce, rb.velocity.z);
    }

    private Vector3 getInputDirection()
    {
        float moveVertical = Input.GetAxis("Vertical");
        float moveHorizontal = Input.GetAxis("Horizontal");
        return new Vector3(moveHorizontal, 0.0f, moveVertical);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Ground"))
        {
            coyoteTime = originalCoyoteTime;

            AudioManager.Instance.Play("SoftLanding2");
        }

        if (collision.transform.CompareTag("Soft"))
        {
            coyoteTime = originalCoyoteTime;
            AudioManager.Instance.Play("SoftLanding");
        }

        if (collision.transform.CompareTag("Spring"))
        {
            coyoteTime = originalCoyoteTime;
            AudioManager.Instance.Play("Boing");
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.CompareTag("Ground"))
        {
            // OnCollisionStay runs every physics step while contact lasts, so grounded is set
            // again each step.
            isGrounded = true;
        }

        if (collision.transform.CompareTag("Soft"))
        {
            isGrounded = true;
        }

        if (collision.transform.CompareTag("Spring"))
        {
            isGrounded = true;
            jumpForce = 50.0f;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.CompareTag("Ground"))
        {
            // Leaving one ground surface while still touching another clears the flag until the
            // next Stay step sets it back.
            isGrounded = false;
            timeLeftGrounded = Time.time;
        }

        if (collision.transform.CompareTag("Soft"))
        {
            // Leaving Soft or Spring does not update timeLeftGrounded, so the coyote check keeps
            // the time of the last Ground exit.
            isGrounded = false;
        }

        if (collision.transform.CompareTag("Spring"))
        {
            isGrounded = false;
            jumpForce = 15.0f;
        }
    }
}
