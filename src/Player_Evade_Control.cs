using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player_Evade_Control : MonoBehaviour
{
    public int evadeChance = 30;
    int randomNum;

    public int outOf = 100;

    public bool evade;
    bool evadeCoolDown;
    public float minEvadeCooldown = 0.5f;
    public float maxEvadeCooldown = 2.0f;

    // Update is called once per frame
    void Update()
    {
        //if evade button is hit
        if (Input.GetKeyDown(KeyCode.E) && !evadeCoolDown)
        {
            // The range is 0 to 99, not outOf, so evadeChance is a percentage. With 30, values 0
            // to 29 evade.
            randomNum = Random.Range(0, 100);

            if (randomNum < evadeChance)
            {
                EvadeCarry();
            }
            else
            {
                Debug.Log("I am stuck");
            }

            // The cooldown applies whether or not the evade worked.
            evadeCoolDown = true;
            StartCoroutine(ButtonCoolDown());
        }
    }

    Coroutine evaded;

    public void EvadeCarry()
    {
        evade = true;
        // A new evade restarts the four seconds, so an earlier timer cannot clear it early.
        if (evaded != null) StopCoroutine(evaded);
        evaded = StartCoroutine(Evaded());
    }

    public IEnumerator ButtonCoolDown()
    {
        // Random float between min and max, 0.5 to 2 seconds by default.
        float evadeCoolDownTime = Random.Range(minEvadeCooldown, maxEvadeCooldown);
        yield return new WaitForSeconds(evadeCoolDownTime);
        evadeCoolDown = false;
    }

    public IEnumerator Evaded()
    {
        // evade stays true for 4 seconds after the latest evade.
        yield return new WaitForSeconds(4.0f);
        evade = false;
    }
}
