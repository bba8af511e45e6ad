/*
 * Tallies the end-of-level score. Each collected cargo item sets a base of 1000 points per item,
 * capped at 10000, and entering the truck adds the delivery bonus and shows the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EndScore : MonoBehaviour
{
    public Text endScoreText;
    public int total = 10;
    public int Cargo;
    public float score;
    public Damage damage;
    public Timer timer;
    bool truckScored;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("collectable"))
        {
            Cargo++;
            Destroy(other.gameObject);
            // Each pickup replaces the base instead of adding to it, so 3 items give 3000 and any
            // count from 10 up gives 10000.
            if (Cargo == 1)
            {
                score = 1000;
            }
            if (Cargo == 2)
            {
                score = 2000;
            }

            if (Cargo == 3)
            {
                score = 3000;
            }
            if (Cargo == 4)
            {
                score = 4000;
            }

            if (Cargo == 5)
            {
                score = 5000;
            }
            if (Cargo == 6)
            {
                score = 6000;
            }

            if (Cargo == 7)
            {
                score = 7000;
            }
            if (Cargo == 8)
            {
                score = 8000;
            }

            if (Cargo == 9)
            {
                score = 9000;
            }
            if (Cargo >= 10)
            {
                score = 10000;
            }
        }
        else if(other.gameObject.CompareTag("Truck") && !truckScored)
        {
            // The truck bonus is added on the first entry only.
            truckScored = true;
            //Do some math to add points to correlate with (damage * fragile * cargo * time left) for currentScore
            score = score + 10000 - (damage.currentDamage * 100);

            // For example, a 3000 base with damage 20 and 50 seconds left gives 3000 + 10000 -
            // 2000 + 3000 = 14000. A negative time adds nothing.
            if(timer.timeRemaining >= 0)
            {
                score += timer.timeRemaining * 60;
            }

            // Fragile cargo triples the whole total, so 14000 becomes 42000.
            if(damage.isFragile == true)
            {
                score = score * 3;
            }

            // Only the truck entry updates the text, which shows one decimal place.
            endScoreText.text = "Score: " + score.ToString("F1") + " points";
        }
    }
}
