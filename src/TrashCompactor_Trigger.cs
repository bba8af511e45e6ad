/*
 * Drives a trash compactor hazard. Each frame, a sphere check on the player layer turns the
 * special effect on or off. When a Player-tagged object enters the trigger, the player takes ten
 * hits of damage in a single frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrashCompactor_Trigger : MonoBehaviour
{
    public float sightRange = 30f;
    public GameObject specialEFX;

    bool playerInSight;

    public LayerMask whatIsPlayer;

    // Start is called before the first frame update
    void Start()
    {
        // The effect starts hidden until the first Update finds the player in range.
        specialEFX.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The mask check finds any collider on the whatIsPlayer layers within sightRange, and the
        // effect follows that result every frame.
        playerInSight = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);

        if (playerInSight)
        {
            specialEFX.SetActive(true);
        }
        else
        {
            specialEFX.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Damage is dealt on entry only, so staying inside the trigger does not add further
            // hits.
            TrashCompactorDamangeApplied();
        }
    }

    /// <summary>
    /// Drone is crushed by the trash compactor
    /// </summary>
    public void TrashCompactorDamangeApplied()
    {
        //damage applied by trash compactor
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        // Together with the call above, ten takeDamage calls run back to back, each with its own
        // lookup by name. If no Player object exists, the first lookup throws and none of the
        // calls after it run.
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
        GameObject.Find("Player").GetComponent<Damage>().takeDamage();
    }

    //gizmo for sight range
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // The gizmo radius matches sightRange, so the drawn sphere shows where the effect turns
        // on.
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }

}
