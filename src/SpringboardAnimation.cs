/*
 * Sets the springboard animation's "playSpringboard" flag to true when the player makes contact
 * with this object, and resets it when that contact ends.
 */
using UnityEngine;

public class SpringboardAnimation : MonoBehaviour
{
    [SerializeField] Animator mySpringboardAnimation;


    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            mySpringboardAnimation.SetBool("playSpringboard", true);
        }
    }

    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            mySpringboardAnimation.SetBool("playSpringboard", false);
        }
    }
}
