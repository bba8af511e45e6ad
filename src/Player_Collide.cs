/*
 * Handles the player's trigger pickups. A key is destroyed, and the HUD_Manager's found flag and
 * count are updated. A slip sets its own colour flag, clears the other three on both this
 * component and HUD_Manager, and then hides the slip for 20 seconds. Barrier_GateScript reads
 * these colour flags to decide which gates open. DoT objects are only hidden and brought back
 * here.
 */
using System.Collections;
using UnityEngine;

public class Player_Collide : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Awake, before any trigger can fire. Each pickup relies on this object having
    /// a HUD_Manager.
    /// </summary>
    private GameObject HUDManager;

    //slip control
    [SerializeField]
    public bool redActivated;
    /// <summary>
    /// Before any slip is picked up, all four flags are false. After a slip is picked up, exactly
    /// one is true, because each slip branch sets its own flag and clears the other three.
    /// </summary>
    [SerializeField]
    public bool greenActivated;
    [SerializeField]
    public bool blueActivated;
    [SerializeField]
    public bool purpleActivated;

    private void Awake() 
    {
        HUDManager = GameObject.FindGameObjectWithTag("HUDManager");
    }

    private void OnTriggerEnter(Collider other) 
    {
        //key collected
        if (other.gameObject.CompareTag("Key"))
        {
            AudioManager.Instance.Play("Collectable");

            // The key is removed for good, unlike slips, which come back after 20 seconds.
            Destroy(other.gameObject);
            HUDManager.GetComponent<HUD_Manager>().keyFound = true;
            // The count rises by one for each key, so collecting three keys gives 3.
            HUDManager.GetComponent<HUD_Manager>().keyCount++;
        }

        //player transformation
        if (other.gameObject.CompareTag("RSlip"))
        {
            AudioManager.Instance.Play("Collectable");
            // The slip turns inactive at once, so it cannot fire this trigger again until the
            // coroutine shows it.
            StartCoroutine(DisappearingSlip(other.gameObject));
            HUDManager.GetComponent<HUD_Manager>().redSlip = true;
            // This logs the green flag before the line below clears it.
            Debug.Log(HUDManager.GetComponent<HUD_Manager>().greenSlip);
            HUDManager.GetComponent<HUD_Manager>().greenSlip = false;
            HUDManager.GetComponent<HUD_Manager>().blueSlip = false;
            HUDManager.GetComponent<HUD_Manager>().purpleSlip = false;
            redActivated = true;
            greenActivated = false;
            blueActivated = false;
            purpleActivated = false;
            
        }
        if (other.gameObject.CompareTag("GSlip"))
        {
            AudioManager.Instance.Play("Collectable");
            StartCoroutine(DisappearingSlip(other.gameObject));
            HUDManager.GetComponent<HUD_Manager>().greenSlip = true;
            HUDManager.GetComponent<HUD_Manager>().redSlip = false;
            HUDManager.GetComponent<HUD_Manager>().blueSlip = false;
            HUDManager.GetComponent<HUD_Manager>().purpleSlip = false;
            greenActivated = true;
            redActivated = false;
            blueActivated = false;
            purpleActivated = false;   
        }
        if (other.gameObject.CompareTag("BSlip"))
        {
            AudioManager.Instance.Play("Collectable");
            StartCoroutine(DisappearingSlip(other.gameObject));
            HUDManager.GetComponent<HUD_Manager>().blueSlip = true;
            HUDManager.GetComponent<HUD_Manager>().redSlip = false;
            HUDManager.GetComponent<HUD_Manager>().greenSlip = false;
            HUDManager.GetComponent<HUD_Manager>().purpleSlip = false;
            blueActivated = true;
            redActivated = false;
            greenActivated = false;
            purpleActivated = false;

        }
        if (other.gameObject.CompareTag("PSlip"))
        {
            AudioManager.Instance.Play("Collectable");
            StartCoroutine(DisappearingSlip(other.gameObject));
            HUDManager.GetComponent<HUD_Manager>().purpleSlip = true;
            HUDManager.GetComponent<HUD_Manager>().redSlip = false;
            HUDManager.GetComponent<HUD_Manager>().greenSlip = false;
            HUDManager.GetComponent<HUD_Manager>().blueSlip = false;
            blueActivated = false;
            redActivated = false;
            greenActivated = false;
            purpleActivated = true;
        }


        //DOT apply
        if (other.gameObject.CompareTag("DoT"))
        {
            // Nothing else happens for DoT here; the object is just hidden for 20 seconds like a
            // slip.
            StartCoroutine(DisappearingSlip(other.gameObject));   
        }
    }

    /// <summary>
    /// The coroutine runs on this component. If the player object is disabled or destroyed within
    /// the 20 seconds, the coroutine stops and the object stays hidden.
    /// </summary>
    IEnumerator DisappearingSlip(GameObject other)
    {
        other.SetActive(false);
        yield return new WaitForSeconds(20f);
        // A slip picked up at 5 seconds appears again at 25 seconds.
        other.SetActive(true);
    }
}
