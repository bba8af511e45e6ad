using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the current scene by build index and clears the static dead flag.
/// </summary>
public class ResetScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // Damage.isDead is static, so it is not reset by the scene load and has to be cleared
        // here.
        Damage.isDead = false;
        Time.timeScale = 1f;
    }

}
