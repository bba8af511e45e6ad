/*
 * In build index 5, replaces this object's Image sprite with finalWinSprite when it wakes. Other
 * scenes keep the sprite set in the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransitionScreenImage_Change : MonoBehaviour
{
    public Sprite finalWinSprite;
    private void Awake()
    {
        if(SceneManager.GetActiveScene().buildIndex == 5)
        {
            this.gameObject.GetComponent<Image>().sprite = finalWinSprite;
        }
    }
}
