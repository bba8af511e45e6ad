using UnityEngine;

/// <summary>
/// Coloured gate: hurts the player unless that colour's button has been activated, in which case it
/// breaks and may drop jumboTape.
/// </summary>
public class Barrier_Damage : MonoBehaviour
{
    private Transform player;
    private GameObject playerGO;

    public GameObject jumboTape;

    // Start is called before the first frame update
    void Start()
    {
        playerGO = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        player = playerGO.transform;
    }

    bool healthChanceGiven;

    void GiveHealthChance()
    {
        // A broken gate rolls for its drop once, however often it is bumped before it goes.
        if (healthChanceGiven) return;
        healthChanceGiven = true;
        // Range over ints excludes 3, so the drop chance is 1 in 3.
        int chance = Random.Range(0, 3);
        if (chance == 0)
        {
            Instantiate(jumboTape, gameObject.transform.position, Quaternion.identity);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Damage the Player
        if (collision.gameObject.CompareTag("Player"))
        {
            // If Player Activates the Green Button
            if (player.GetComponent<Player_Collide>().greenActivated == true && gameObject.GetComponent<MeshRenderer>().material.name.Contains("DeepGreen"))
            {
                GiveHealthChance();
                // The half-second delay leaves the gate in place briefly before it is destroyed.
                Destroy (gameObject, 0.5f);
            }
            else if (player.GetComponent<Player_Collide>().greenActivated == false && gameObject.GetComponent<MeshRenderer>().material.name.Contains("DeepGreen"))
            {
                collision.gameObject.GetComponent<Damage>().takeDamage();
			}
            // If Player Activates the Red Button
            if (player.GetComponent<Player_Collide>().redActivated == true && gameObject.GetComponent<MeshRenderer>().material.name.Contains("RedGate"))
            {
                GiveHealthChance();
                Destroy (gameObject, 0.5f);
            }
            else if (player.GetComponent<Player_Collide>().redActivated == false && gameObject.GetComponent<MeshRenderer>().material.name.Contains("RedGate"))
            {
                collision.gameObject.GetComponent<Damage>().takeDamage();

            }
            // If Player Activates the Blue Button
            if (player.GetComponent<Player_Collide>().blueActivated == true && gameObject.GetComponent<MeshRenderer>().material.name.Contains("BlueGate"))
            {
                GiveHealthChance();
                Destroy (gameObject, 0.5f);
            }
            else if (player.GetComponent<Player_Collide>().blueActivated == false && gameObject.GetComponent<MeshRenderer>().material.name.Contains("BlueGate"))
            {
                collision.gameObject.GetComponent<Damage>().takeDamage();
            }
        }
    }
}
