/*
 * Keeps the boss's health and handles its death. While a player-layer object is within bossRange,
 * or on a collision with a Player-tagged object, bossAttack takes 20 health. Update checks for
 * death before it checks range, so the hit that reaches zero is acted on in the next frame.
 */
using UnityEngine;


public class FinalBoss : MonoBehaviour
{
    public int bossMaxHealth = 200;

    public GameObject DeathSplosion;
    public GameObject bossBody;

    public bool bossIsDead;
    public int bossCurrentHealth;
    public int bossDamage;
    public int bossTotalDamage;

    public float bossRange = 5f; //for boss damage

    public Transform player;

    public LayerMask whatIsPlayer, whatIsEnemy;



    public bool playerInRange;

    private void Start()
    {
        // Starting at 200, ten hits of 20 bring the health to 0. The next Update then sees 0 < 1
        // and runs bossDeath.
        bossCurrentHealth = bossMaxHealth;
        bossDamage = 0;
        bossTotalDamage = 0;

        DeathSplosion.SetActive(false);

    }

    private void Update()
    {
        //the boss is dead
        if (bossCurrentHealth < 1 && !bossIsDead)
        {
            // The bossIsDead check runs death once. Destroy waits 3 seconds, and during that time
            // no more damage is taken.
            bossDeath();
        }
     

        // This runs every frame, so the boss keeps losing 20 health per frame for as long as the
        // player stays inside the sphere.
        playerInRange = Physics.CheckSphere(transform.position, bossRange, whatIsPlayer);

        if (playerInRange && !bossIsDead)
        {
            bossAttack();
        }

    }

    public void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.CompareTag("Player") && !bossIsDead)
        {
            bossAttack();
        }
    }


    //take damage from the player
    public void bossAttack()
    {
        bossDamage = 20;
        bossTotalDamage = bossTotalDamage + bossDamage;
        bossCurrentHealth = bossCurrentHealth - bossDamage;
        AudioManager.Instance.Play("Boss Damage");

    }

    //when the boss dies
    public void bossDeath()
    {
        bossCurrentHealth = 0;
        // Setting this flag blocks both later damage paths and any second death call during the
        // 3-second delay before Destroy.
        bossIsDead = true;
        DeathSplosion.SetActive(true);
        AudioManager.Instance.Play("Boss Defeated");

        Debug.Log("boss dead");

        Destroy(this.gameObject, 3f);
        Debug.Log("boss destory");

    }
}
