using UnityEngine;

/// <summary>
/// Turns this prompt to face the object named "Camera" every frame.
/// </summary>
public class EBottonUI_CameraLook : MonoBehaviour
{

    private GameObject PlayerCamera;
    // Start is called before the first frame update
    void Start()
    {
        // Only the first object named "Camera" is found, once, at Start.
        PlayerCamera = GameObject.Find("Camera");
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.LookAt(PlayerCamera.transform);
    }
}
