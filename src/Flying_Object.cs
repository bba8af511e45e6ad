using UnityEngine;

public class Flying_Object : MonoBehaviour
{
    public Vector3 Movement;

    private CharacterController controller;

    // Start is called before the first frame update
    void Start()
    {

        controller = gameObject.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Movement is applied every frame without deltaTime, so speed depends on frame rate.
        controller.Move(Movement);
    }
}
