using UnityEngine;

public class Rotating_Object : MonoBehaviour
{

    public float XRotation;
    public float YRotation;
    public float ZRotation;

    public bool doRotateAround;
    public bool doRotate;

    public GameObject pivotObject;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // If you want to rotate around an object - will rotate around the x axis
        if (doRotateAround){
            // Orbits the pivot about the world x axis at 10 degrees per second.
            gameObject.transform.RotateAround(pivotObject.transform.position, Vector3.right, 10 * Time.deltaTime);
        }

        // If you want to manually rotate the object - will rotate on all axis
        if (doRotate){
            // These angles are in degrees per frame, not per second.
            gameObject.transform.Rotate(XRotation, YRotation, ZRotation);
        }
    }
}
