/*
 * Each frame, moves the detection range to this object's x and z while leaving its height
 * unchanged.
 */
using UnityEngine;

public class DetectionRange_Follow : MonoBehaviour
{
    public Transform detectionRange;

    void Start()
    {
    }

    void Update()
    {
        detectionRange.transform.position = new Vector3(gameObject.transform.position.x,
                detectionRange.transform.position.y, gameObject.transform.position.z);
    }
}
