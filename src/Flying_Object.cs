using UnityEngine;

public class Flying_Object : MonoBehaviour
{
    public Vector3 Movement;

    private CharacterController Object;

    // Start is called before the first frame update
    void Start()
    {

        Object = gameObject.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Movement is applied every frame without deltaTime, so speed depends on frame rate.
        Object.Move(Movement);
    }
}
