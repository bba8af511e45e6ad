/*
 * Every 0.02 seconds, lists the rigidbodies within 13 units that are moving fast enough to hurt. A
 * collision with any listed object sends takeDamage to this object. The list is cleared after each
 * wait, so it reflects the most recent scan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FellOnMeDamage : MonoBehaviour
{
    Rigidbody rbOther;
    GameObject crate;

    //objects moving fast enough to hurt on contact
    List<GameObject> dangerousList;

    // Start is called before the first frame update
    void Start()
    {
        dangerousList = new List<GameObject>();
        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        while (true)
        {
            // The sphere also returns this object's own collider, but an object never collides
            // with itself, so that entry does no harm.
            foreach (Collider nearbyCollider in Physics.OverlapSphere(transform.position, 13f))
            {
                if (nearbyCollider.gameObject.GetComponent<Rigidbody>() != null)
                {
                    Rigidbody nearbyRb = nearbyCollider.gameObject.GetComponent<Rigidbody>();
                    // Because && binds tighter than ||, the horizontal test counts only on the
                    // object named Player (Space); vertical speed counts everywhere. For example,
                    // velocity (0,-5,0) is listed anywhere, while (2,0,0) is listed only there.
                    if (nearbyRb.velocity.y < -4f || nearbyRb.velocity.y > 4f ||
                        (nearbyRb.velocity.x < -1f || nearbyRb.velocity.x > 1f || nearbyRb.velocity.z < -1f || nearbyRb.velocity.z > 1f) && gameObject.name == "Player (Space)")
                    {
                        dangerousList.Add(nearbyRb.gameObject);
                    }
                }
            }

            yield return new WaitForSeconds(0.02f);

            if (dangerousList != null)
            {
                // The clear runs just after the wait, so a collision is matched against the scan
                // from the 0.02 seconds before it.
                dangerousList.Clear();
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (dangerousList != null)
        {
            foreach (GameObject dangerous in dangerousList)
            {
                if (collision.gameObject == dangerous)
                {
                    transform.gameObject.SendMessage("takeDamage");
                }
            }
        }
    }
}
