/*
 * Shows a randomly chosen teleport message for teleportMessageShowTime seconds, then clears and
 * hides it. The messenger object is found by name in Start and hidden there, so it must be active
 * in the scene when it loads.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TeleportMessage : MonoBehaviour
{
    public TextMeshProUGUI TeleportMessengerTMP;
    private GameObject TeleportMessager;
    public float teleportMessageShowTime = 5;
    public string[] TeleportStrings = 
    { 
        "You have been picked up and deposited by an (invisible) air drone", 
        "Air dropped delivery!!!", 
        "Where in the warehouse are you?", 
        "Tsk, tsk, a/n (invisible) crane removed you to a new place",
        "Hope you aren't fragile"
    };

    void Start()
    {
        // GameObject.Find returns only active objects, so the lookup must happen before
        // SetActive(false).
        TeleportMessager = GameObject.Find("TeleportMessenger");
        TeleportMessager.SetActive(false);
    }

   
    void Update()
    {

    }

    public void TeleportMessagePopUp()
    {
        // The integer Random.Range excludes its upper bound: with 5 strings the index is 0 to 4.
        int teleportStringIndex = Random.Range(0, TeleportStrings.Length);
        StartCoroutine(TeleportMessagePopUp(teleportStringIndex));
    }
    public IEnumerator TeleportMessagePopUp(int index)
    {
        
        TeleportMessager.SetActive(true);
        TeleportMessengerTMP.text = TeleportStrings[index];
        // This wait uses scaled time. If the pop-up is triggered again while showing, the earlier
        // coroutine still clears and hides the text after its own delay.
        yield return new WaitForSeconds(teleportMessageShowTime);
        TeleportMessengerTMP.text = "";
        TeleportMessager.SetActive(false);
    }
}
