/*
 * Drives a live-wire hazard. Each frame, a sphere check on the player layer turns the hum effect
 * on or off and plays the hum sound while the player is in range. Entering the trigger shows the
 * spark effect, pushes the player back and starts repeated shock damage; leaving the trigger hides
 * the sparks and stops the damage.
 */
using UnityEngine;

public class LiveWire_Trigger : MonoBehaviour
{
    public float rangeForWireEFX = 10f;
    public float howOftenDamaged = 1f;
    public GameObject liveWireEFX1;
    public GameObject liveWireEFX2;
    bool isInRange;
    public LayerMask whatIsPlayer;
    void Start()
    {
        liveWireEFX1.SetActive(false);
        liveWireEFX2.SetActive(false);
 
    }

    // Update is called once per frame
    void Update()
    {
        isInRange = Physics.CheckSphere(transform.position, rangeForWireEFX, whatIsPlayer);


        if (isInRange)
        {
            liveWireEFX1.SetActive(true);

            // This Play call runs every frame while the player is in range, not just once on
            // entry.
            AudioManager.Instance.Play("Electric Hum");
        }
        else
        {
            liveWireEFX1.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            liveWireEFX2.SetActive(true);
            // With a delay of 0, the first shock lands at once. Staying 3.5 seconds with
            // howOftenDamaged 1 gives hits at 0, 1, 2 and 3 seconds.
            InvokeRepeating("ShockDamageApplied", 0.0f, howOftenDamaged);

            //apply knockbakc fource
            other.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * -5, ForceMode.Impulse);

            AudioManager.Instance.Play("Drone Disabled");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            liveWireEFX2.SetActive(false);
            // CancelInvoke with no argument stops every pending invoke on this component,
            // including any repeats from earlier entries.
            CancelInvoke();
            AudioManager.Instance.Stop("Drone Disabled");

        }
    }

    //gizmo for live wire range
    private void OnDrawGizmosSelected()
    {
        // The gizmo radius is the same rangeForWireEFX used by the sphere check, so the drawn
        // sphere shows the real hum range.
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, rangeForWireEFX);
    }
    //apply the damage to the player
    public void ShockDamageApplied()
    {
        //get the player from the scene
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();

    }
}
