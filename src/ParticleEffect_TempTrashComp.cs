using UnityEngine;
using UnityEngine.SceneManagement;

public class ParticleEffect_TempTrashComp : MonoBehaviour
{
    public float sightRange = 30f;
    public GameObject specialEFX;

    bool playerInSight;

    public LayerMask whatIsPlayer;

    // Start is called before the first frame update
    void Start()
    {
        specialEFX.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Only toggles the effect; the reload below does not depend on this range.
        playerInSight = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);

        if (playerInSight)
        {
            specialEFX.SetActive(true);
        }
        else
        {
            specialEFX.SetActive(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Leaving this trigger reloads the whole scene, so all scene state resets.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name); //load the current scene
        }
    }

    //gizmo for sight range
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }
}
