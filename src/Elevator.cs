/*
 * Moves a platform back and forth between two trigger zones along the platform's own up axis:
 * touching "AtBottom" sends it up, and touching "AtTop" sends it down.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public bool atTop;
    public bool atBottom;
    public GameObject AtTopTrigger;
    public GameObject AtBottomTrigger;


    private Vector3 StartPositon;

    public GameObject Platform;

    public float speed = 3f;
    // Start is called before the first frame update
    void Start()
    {
        StartPositon = Platform.transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("AtTop"))
        {
            atTop = true;
            atBottom = false;
        }
        else if (other.gameObject.CompareTag("AtBottom"))
        {
            atBottom = true;
            atTop = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Both flags start false, so nothing moves until a trigger is hit. At speed 3 the platform
        // travels 1.5 units every half second.
        if (atBottom)
        {
            Platform.transform.position += Platform.transform.up * Time.deltaTime * speed;
        }
        else if (atTop)
        {
            Platform.transform.position -= Platform.transform.up * Time.deltaTime * speed;
        }
    }

}
