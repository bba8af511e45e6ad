using UnityEngine;

public class noGoZone_BarrierGate : MonoBehaviour
{
    // Start is called before the first frame update
    public Transform teleportLocation0;
    public Transform teleportLocation1;

    /// <summary>
    /// When true, the player's side relative to this object picks the exit. Otherwise the next flag
    /// picks a fixed side.
    /// </summary>
    public bool isNoGoZoneCenteredOnAndSmallerThanBarrier = true;
    public bool noGoZoneZLessThanBarrier;
    GameObject TeleportPopUp_Manager;
    void Start()
    {
        // These Inspector fields are replaced by the children found by name, so the children must
        // exist under this object.
        teleportLocation0 = transform.Find("teleportLocation0");
        teleportLocation1 = transform.Find("teleportLocation1");
        TeleportPopUp_Manager = GameObject.Find("TeleportPopUp_Manager");
    }

    private void OnTriggerEnter(Collider other)
    {
 
        if (other.gameObject.CompareTag("Player"))
        {//if the nogozone is is small or within the space of the barrier gate

            if (isNoGoZoneCenteredOnAndSmallerThanBarrier)
            {

                // The second check reads the new position, so it sees where the first jump put the
                // player. At equal z, neither branch moves the player.
                if (other.gameObject.transform.position.z < this.gameObject.transform.position.z)
                {
                    other.gameObject.transform.position = teleportLocation0.transform.position;
                }

                if (other.gameObject.transform.position.z > this.gameObject.transform.position.z)
                {
                    other.gameObject.transform.position = teleportLocation1.transform.position;
                }

            }
            else if (noGoZoneZLessThanBarrier)//if the nogozone z position is lower z position of the barrier
            {
                other.gameObject.transform.position = teleportLocation0.transform.position;
            }
            else//if the nogozone z position is greater z position of the barrier
            {
                other.gameObject.transform.position = teleportLocation1.transform.position;
            }

            // The popup runs for every player enter, even when no branch above moved the player.
            TeleportPopUp_Manager.GetComponent<TeleportMessage>().TeleportMessagePopUp();


        }
    }
}
