/*
 * Reloads the current scene by name whenever an object tagged Player enters this trigger, which
 * restarts the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DealthPlane : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

  }
