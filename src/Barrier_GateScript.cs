/*
 * Opens a gate when the player runs into this resizer while holding the slip colour that matches
 * it. On a collision with a Player-tagged object, it reads the red, green and blue flags from the
 * Player_Collide on the object named Player, and checks whether this object's name contains the
 * matching colour word. A match plays the gate sound, turns off this collider, starts the gate's
 * Animator and hides the no-go zone.
 */
using UnityEngine;

public class Barrier_GateScript : MonoBehaviour
{
    GameObject playerGO;
    Transform player;



    Animator gateOpen_Close;
    public GameObject Gate_Anim;

    BoxCollider resizerCollider;

    public GameObject noGoZone;


    // Start is called before the first frame update
    void Start()
    {

        playerGO = GameObject.Find("Player");
        gateOpen_Close = Gate_Anim.GetComponent<Animator>();
        // The Animator stays off until a matching collision, so the gate animation does not run on
        // load.
        gateOpen_Close.enabled = false;
        resizerCollider = GetComponent<BoxCollider>();

    }

    // Update is called once per frame
    void Update()
    {
        // The collision handler reads the player through this field, not through the colliding
        // object.
        player = playerGO.transform;
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (player.GetComponent<Player_Collide>().greenActivated && this.gameObject.name.Contains("GreenResizer"))
            {
                //the slip is green
                AudioManager.Instance.Play("Gate Open");
                // Once this collider is off, no later collision reaches this handler, so the gate
                // opens only once.
                resizerCollider.enabled = false;
                gateOpen_Close.enabled = true;
                noGoZone.SetActive(false);
            }

            if (player.GetComponent<Player_Collide>().redActivated && this.gameObject.name.Contains("RedResizer"))
            {
                AudioManager.Instance.Play("Gate Open");
                resizerCollider.enabled = false;
                gateOpen_Close.enabled = true;
                noGoZone.SetActive(false);
            }


            if (player.GetComponent<Player_Collide>().blueActivated && this.gameObject.name.Contains("BlueResizer"))
            {
                AudioManager.Instance.Play("Gate Open");
                resizerCollider.enabled = false;
                gateOpen_Close.enabled = true;
                noGoZone.SetActive(false);
            }


        }

        
    }
}
