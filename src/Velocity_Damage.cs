using UnityEngine;

public class Velocity_Damage : MonoBehaviour
{
    //damage resistance
    private float damageResistance;
    public float defaultDamageResistance = 12.0f;

    private Vector3 velocity = new Vector3 (0.0f, 0.0f, 0.0f);
    // Start is called before the first frame update
    private Rigidbody rb;
    bool hurt;
    void Start()        
    {
        rb = transform.gameObject.GetComponent<Rigidbody>();
        damageResistance = defaultDamageResistance;
    }

    // Update is called once per frame
    void Update()
    {
        // Damage happens when speed on any axis drops by more than the resistance in one frame.
        // With 12, going from 15 to 2 hurts, but 15 to 4 does not.
        hurt = (Mathf.Abs(rb.velocity.x) < Mathf.Abs(velocity.x) - damageResistance ||
                Mathf.Abs(rb.velocity.y) < Mathf.Abs(velocity.y) - damageResistance ||
                Mathf.Abs(rb.velocity.z) < Mathf.Abs(velocity.z) - damageResistance);

        if (hurt)
        {
            transform.gameObject.SendMessage("takeDamage");

            hurt = false;
        }

        // Last frame's velocity must be stored after the check, or the drop would always be zero.
        velocity = rb.velocity;
    }

    // The landing itself is judged after the contact begins, so the checks run on the first contact too.
    private void OnCollisionEnter(Collision collision)
    {
        OnCollisionStay(collision);
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.CompareTag("Soft"))
        {
            // Soft and Spring contact raise the resistance to 120, which stays until a "Ground"
            // contact resets it, even after leaving.
            damageResistance = 120.0f;
        }

        if (collision.transform.CompareTag("Spring"))
        {
            damageResistance = 120.0f;
        }

        if (collision.transform.CompareTag("Ground"))
        {
            damageResistance = defaultDamageResistance;
        }
    }
}
