/*
 * When the player enters this object's trigger while purpleBin is active, RandomItem rolls one of
 * four weighted outcomes: damage to the object named Player, or a random cargo item, a random
 * packing slip or the tape pickup spawned at this object's position. Each spawned object goes to
 * PickUpDestroy, which removes it after 20 seconds. Every outcome that completes deactivates
 * purpleBin, so the roll cannot repeat until the bin is active again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PurpleSphere_Interact : MonoBehaviour
{
    [SerializeField] 
    private GameObject[] cargoItems;

    [SerializeField] 
    private GameObject[] packingSlips;
    public GameObject tapePickup;
    public GameObject purpleBin;
    void Start()
    {
        // The bin starts inactive, so trigger entries do nothing until it is switched on.
        purpleBin.SetActive(false);
    }

    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && purpleBin.activeSelf == true)
        {
            RandomItem();
        }
    }

    void RandomItem()
    {
        // Range(0, 12) returns 0 to 11; 0-3 damage, 4-6 cargo, 7-9 slip, 10-11 tape.
        int rand = Random.Range(0,12);
        if(rand >= 0 && rand <= 3){
            GameObject toDamage = GameObject.Find("Player");
            toDamage.GetComponent<Damage>().takeDamage();
            purpleBin.SetActive(false);
        }
        else if(rand >= 4 && rand <= 6){
            // An empty cargo array returns early and leaves the bin active, so the next entry
            // rolls again.
            if(cargoItems.Length == 0)
            {
                return;
            }
            int tempRand = Random.Range(0, cargoItems.Length);
            GameObject tempPick = Instantiate(cargoItems[tempRand], transform.position, Quaternion.identity);
            StartCoroutine(PickUpDestroy(tempPick));
            purpleBin.SetActive(false);
        }
        else if(rand >= 7 && rand <= 9){
            // An empty slip array returns the same way: nothing spawns and the bin stays active.
            if(packingSlips.Length == 0)
            {
                return;
            }
            int newTempRand = Random.Range(0, packingSlips.Length);
            GameObject slipInst = Instantiate(packingSlips[newTempRand], transform.position, Quaternion.identity);
            StartCoroutine(PickUpDestroy(slipInst));
            purpleBin.SetActive(false);
        }
        else if(rand >= 10 && rand <= 11){
            GameObject packInst = Instantiate(tapePickup, transform.position, Quaternion.identity);
            StartCoroutine(PickUpDestroy(packInst));
            purpleBin.SetActive(false);
        }
    }

    IEnumerator PickUpDestroy(GameObject instance)
    {
        yield return new WaitForSeconds(20f);
        Destroy(instance);
    }
}
