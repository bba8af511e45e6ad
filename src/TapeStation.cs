using UnityEngine;

/// <summary>
/// Repairs the player's box on contact a limited number of times.
/// </summary>
public class TapeStation : MonoBehaviour
{
    public int availableTape = 3; /// 3 tapes available ///
    public Damage damage;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    void OnCollisionEnter(Collision other)
    {
        /// DESCRIPTION OF PRIMARY 'IF' STATEMENT ///
        // Player Contact && 1 > USES AVAILABLE && damage.currentDamage > 0
        //          Play Sound for Tapestation activation
        // Remove 1 from Availabile uses
        // Apply damage.fix to the damage IF criteria is fulfilled

        if (other.gameObject.CompareTag("Player") && availableTape != 0 && damage.currentDamage > 0)
        {
            AudioManager.Instance.Play("Tape Station");
            availableTape--;
            // fix is negative, so this lowers damage. The result can go below 0 until Damage
            // clamps it.
            damage.currentDamage += damage.fix;
        }
    }
}
