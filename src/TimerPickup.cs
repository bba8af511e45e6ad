using UnityEngine;

/// <summary>
/// This script has to sit on the object that touches clocks, usually the player, since it reacts to
/// objects tagged Clock.
/// </summary>
public class TimerPickup : MonoBehaviour
{
    //===============================================================
    // 'Attach' in editor on prefab 'Clocktime'
    //  will add 30 seconds to timer
    //===============================================================



    public Timer timer;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Clock"))
        {
            AudioManager.Instance.Play("Time Extender");

            // Each clock adds 30 seconds, with no cap.
            timer.timeRemaining += 30;

            Destroy(other.gameObject);
        }


    }
}
