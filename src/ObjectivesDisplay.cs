using UnityEngine;

public class ObjectivesDisplay : MonoBehaviour
{
    [SerializeField] private bool showObjective;
    /// <summary>
    /// Becomes 1 after the player's first exit, after which the hint shows only while the
    /// "ShowObj" button is held.
    /// </summary>
    [SerializeField] private int collision;

    // Start is called before the first frame update
    void Start()
    {
        showObjective = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The hint shows automatically only on the first entry.
            if (showObjective == false && collision == 0) {
                showObjective = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            showObjective = false;
            collision = 1;
        }
    }

    private GUIStyle guiStyle = new GUIStyle();
    void OnGUI() 
    {
        if (showObjective == true)
       {
            // Fixed pixel position, so placement varies with screen resolution.
            GUI.Label(new Rect(650, 650, 300, 100), "\n• Those drones look dangerous... \n• A key should let me enter the truck.");
        }
    }

    void Update()
    {
        if (Input.GetButton("ShowObj") && collision == 1)
        {
            showObjective = true;
        }

        if (Input.GetButtonUp("ShowObj") && collision == 1)
        {
            showObjective = false;
        }
    }
}
