using UnityEngine;

public class DroneSmoke : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem whoWantSmoke;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Puffs on every Space press, with no grounded check, unlike the jump.
        if (Input.GetKeyDown(KeyCode.Space)) 
        {
            Smokin();
        }
        
    }
    public void Smokin ()
    {
        whoWantSmoke.Play();
    }
}
