using TMPro;
using UnityEngine;

/// <summary>
/// Shows on the HUD the distance to the key until one is held, then the distance to the truck.
/// </summary>
public class ProximityToTruck : MonoBehaviour
{
    /// Variables ////
    // to GameObjects
    //      Truck, Player, Key
    //
    /// With Awake() method
    //      Find GameObject with Tag named "Distance" and name it 'Distance'
    //      Get the Text component based on Distance
    //      Find GameObject with Tag named "HUDManager"
    //
    /// With Start() method also
    //      Call Invoke for our FindKeyInHierarchy method after 1 second to ensure we don't reference keys too early
    //
    /// With  Update()
    //      if 'keyGO' is no longer null
    //          Make its transform the key
    //
    //      If player DOES have key
    //              Calculate distance between Truck and Player
    //              Change the Text to reflect distanceToTruck
    //
    //      If player does not have key and the key exists
    //              Calculate distance between Key and Player
    //              Change the Text to reflect distanceToKey
    //
    /// With FindKeyInHierarchy()
    //      Find GameObject with Tag named "Key" and name it 'keyGO'

    public Transform truck;
    Transform key;
    GameObject keyGO;
    GameObject Distance;
    TextMeshProUGUI distanceText;
    GameObject hud_manager;

    float distanceToTruck;
    float distanceToKey;
    void Awake()
    {
        // A missing Distance or HUDManager tag throws here or on the first Update.
        Distance = GameObject.FindGameObjectWithTag("Distance");
        distanceText = Distance.GetComponent<TextMeshProUGUI>();
        hud_manager = GameObject.FindGameObjectWithTag("HUDManager");

    }

    void Start()
    {
        // The key is instantiated by the spawner at runtime, so the one-second delay lets it exist
        // before it is looked up. If it is not found then, keyGO stays null and the key distance
        // is never shown.
        Invoke("FindKeyInHierarchy", 1f);
    }

    void Update()
    {
        if (keyGO != null)
        {
            key = keyGO.transform;
        }

        // The HUD_Manager component is fetched twice a frame instead of being cached.
        if (hud_manager.GetComponent<HUD_Manager>().keyCount >= 1)
        {
            //Calculate the distance only if player has key
            distanceToTruck = (truck.transform.position - transform.position).magnitude;
            distanceText.text = "Distance to Truck:" + distanceToTruck.ToString("F1") + " meters";
        }

        
        // If the key is destroyed on pickup, keyGO turns null in Unity's sense, which stops this
        // branch even before keyCount updates.
        if (hud_manager.GetComponent<HUD_Manager>().keyCount <= 0 && keyGO != null)
        {
            // Calculate the distance only if player does not have key

            // Key is empty in the inspector so it cannot do the distance to the key until it has spawned
            // so we use Invoke in the start method to wait until all our elements load properly and then we can Update
            // until "keyGO != null" is no longer false
            distanceToKey = (key.transform.position - transform.position).magnitude;
            distanceText.text = "Distance to Key:" + distanceToKey.ToString("F1") + " meters";
        }
    }
    void FindKeyInHierarchy()
    {
        keyGO = GameObject.FindGameObjectWithTag("Key");
    }
}
