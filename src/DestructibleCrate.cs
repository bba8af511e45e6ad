using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breaks the crate when its velocity drops sharply, or when it is hit by a fast body seen nearby
/// on the previous check.
/// </summary>
[SelectionBase]
public class DestructibleCrate : MonoBehaviour
{
    /// Variables
    // Rigidbody					rb					Attach rb in Start()
    // Vector3						velocity			last recorded velocity
    // bool							hurt				flip true/false based on conditions
    // float						damageRes			reference to our "damage resilience"
    // float						startingDamageRes	Set our damageRes to this default
    // List<GameObject>				dangerousList		List of "dangerous" objects that could cause a collision --> our method for "chain-reactions"
    //
    // Start
    //      Set our dangerousList to a fresh List<GameObject>()
    //      set our damageRes var to our startingDamageRes
    //      attach rb and record its velocity
    //      start the Routine coroutine
    //
    // IEnumerator Routine
    //      Every 0.02 seconds:
    //      If our height of the crate is less than -30, then DESTROY
    //
    //      Clear our dangerousList
    //
    //      Hurt if the speed on any axis dropped by more than damageRes since the last check --> Poof
    //
    //      Record rb.velocity, so we can compare it next time
    //
    //      Retrieve all Colliders within 5 units
    //          If any of them have a Rigidbody moving faster than damageRes - 4 on any axis
    //          Then add those GameObjects to our dangerousList
    //
    // OnCollisionEnter
    //
    //      If the colliding object is in our dangerousList --> Poof (chain-reactions)
    //
    // Poof
    //      Instantiate our smoke and stars Particle Systems at our position
    //      Then destroy the crate

    ///

    public float startingDamageRes = 12f;

    Rigidbody rb;
    Vector3 velocity;
    bool hurt;
    float damageRes;
    List<GameObject> dangerousList;
    public ParticleSystem smoke;
    public ParticleSystem stars;
    void Start()
    {
        dangerousList = new List<GameObject>();
        damageRes = startingDamageRes;
        rb = transform.GetComponent<Rigidbody>();
        velocity = rb.velocity;

        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        while(true)
        {
            // Checks roughly every 0.02 s, but WaitForSeconds cannot fire more often than the
            // frame rate allows.
            yield return new WaitForSeconds(0.02f);

            /// Check and Destroy <-30 y-axis fallen crates
            if (transform.position.y < -30) Destroy(gameObject);

            if (dangerousList != null) dangerousList.Clear(); /// Clear the last version of DangerousList (Old Variables may slip through)
            // A drop in speed on any single axis greater than damageRes means a hard impact. For
            // example, with damageRes 12, going from 15 to 2 on x breaks the crate, but from 15 to
            // 4 does not.
            hurt = Mathf.Abs(rb.velocity.x) < Mathf.Abs(velocity.x) - damageRes || Mathf.Abs(rb.velocity.y) < Mathf.Abs(velocity.y) - damageRes || Mathf.Abs(rb.velocity.z) < Mathf.Abs(velocity.z) - damageRes;
            if (hurt)
            {
                Poof();
            }              /// if Velocity of RB is < our velocity value - damageRes var is set to TRUE

            // The current velocity is stored as the baseline for the next pass.
            velocity = rb.velocity;



            // The sphere can include the crate's own collider, so the crate may list itself.
            Collider[] crates = Physics.OverlapSphere(transform.position, 5);
            foreach (Collider t in crates)
            {
                /// If Collider GO have a RB, they are added
                if (t.gameObject.GetComponent<Rigidbody>() != null)
                {
                    Rigidbody _rb = t.gameObject.GetComponent<Rigidbody>();

                    // Any axis speed above damageRes - 4 counts as dangerous. With the default 12,
                    // that is anything faster than 8 units per second.
                    if (_rb.velocity.x < -damageRes + 4 || _rb.velocity.x > damageRes - 4 ||
                        _rb.velocity.y < -damageRes + 4 || _rb.velocity.y > damageRes - 4 ||
                        _rb.velocity.z < -damageRes + 4 || _rb.velocity.z > damageRes - 4)
                    {
                        dangerousList.Add(_rb.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The list comes from the last check, so a body that sped up since then is not yet counted.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (dangerousList != null)
        {
            foreach (GameObject t in dangerousList)
            {
                if (collision.gameObject == t) /// If the collision object is one of the dangerous list objects
                {
                    Poof();
                }
            }
        }
    }

    bool poofed;

    void Poof()
    {
        // The crate only goes at the end of the frame, so later matches or contacts must not
        // spawn the effects again.
        if (poofed) return;
        poofed = true;
        /// grab an instance of our smoke and star objects and 'Instantiate' them based on location upon collision
        smoke = Instantiate(smoke, transform.position, Quaternion.identity);
        stars = Instantiate(stars, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }
}
