using UnityEngine;

public class Space_Movement : MonoBehaviour
{
    public float moveForce = 5.0f;

    public Camera cam;

    private Rigidbody rb;
    private Collider pCollider;

    public float velocityCap = 15f;

    // Start is called before the first frame update
    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
        pCollider = transform.GetComponent<Collider>();
        Cursor.lockState = CursorLockMode.Locked; //locks cursor to screen
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = getInputDirection();

        if (direction != Vector3.zero)
        {
            move(direction);
        }
    }

    private void move(Vector3 direction)
    {
        // Input angle plus camera yaw. Pushing back adds 180°, so the pitch is negated to keep
        // climb and dive matching the camera.
        float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.transform.eulerAngles.y;
        Vector3 moveDirection;
        if (direction.z < 0)
            moveDirection = (Quaternion.Euler(-cam.transform.rotation.eulerAngles.x, targetAngle, 0f) * Vector3.forward).normalized;
        else
            moveDirection = (Quaternion.Euler(cam.transform.rotation.eulerAngles.x, targetAngle, 0f) * Vector3.forward).normalized;
        // Scaled by the frame time over the physics step, so the push per second is the same at any
        // frame rate.
        rb.AddForceAtPosition(moveDirection * moveForce * Time.deltaTime / Time.fixedDeltaTime,
                              new Vector3(transform.position.x,
                              transform.position.y + 2,
                              transform.position.z));

        if (rb.velocity.magnitude > velocityCap)
        {
            // The cap covers all three axes, since there is no gravity split in this mode.
            rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocityCap);
        }
    }

    private Vector3 getInputDirection()
    {
        float moveVertical = Input.GetAxis("Vertical");
        float moveHorizontal = Input.GetAxis("Horizontal");
        return new Vector3(moveHorizontal, 0.0f, moveVertical);
    }
}
