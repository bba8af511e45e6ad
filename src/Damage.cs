using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks how damaged the box is, from 0 (intact) upward, and drives the face material, the damage
/// bar pulse, the damage-over-time effect and the lose screen from that value.
/// </summary>
public class Damage : MonoBehaviour
{
    public int maxDamage = 100;
    /// <summary>
    /// Static, so every Damage instance shares one dead flag and it survives a scene reload unless
    /// it is reset somewhere.
    /// </summary>
    public static bool isDead;
    public int currentDamage;
    public bool isFragile;

    public bool isPulsing;
    [SerializeField] Animator myDamageBarAnimation;

    public GameObject particles;
    /// FACES
    public Material happyFace;
    public Material neutralFace;
    public Material sadFace;
    public Material distressedFace;
    private Material currentFace;

    /// RENDERER
    private Renderer pRenderer;

    /// LOSE SCREEN
    public GameObject loseTextObject;

    /// COLOR SWAP
    private Color originalColor;

    /// ADD DAMAGE CONTROL
    public int hit = 10; /// Damage to inflict on collisions
    /// <summary>
    /// Negative, so adding it to currentDamage repairs. Damage can dip below zero until the next
    /// FixedUpdate clamps it back to 0.
    /// </summary>
    public int fix = -30; /// Damage to subtract from Player

    /// DoT
    public List<int> DoTTimer = new List<int>();

    /// <summary>
    /// Damage starts at 0 and the fragile flag starts false on every load, whatever the inspector
    /// holds.
    /// </summary>
    void Start()
    {
        currentDamage = 0;
        loseTextObject.SetActive(false);
        pRenderer = GetComponentInChildren<Renderer>();

        // set the initial face material
        currentFace = happyFace;
        isFragile = false;
        grabOriginalColor();
        particles.SetActive(false);
    }

    void grabOriginalColor()
    {
        // Reads the child renderer's material instance, so it needs pRenderer, which Start assigns
        // just before this runs.
        originalColor = pRenderer.material.GetColor("_Color");
    }

    private void OnTriggerEnter(Collider other)
    {
        /// TAPE
        if (other.gameObject.CompareTag("Tape") && currentDamage > 0)
        {
            // Tape is only taken while there is damage to repair, so an intact box leaves tape
            // lying in the level.
            AudioManager.Instance.Play("Roll of Tape");

            Destroy(other.gameObject);
            currentDamage += fix;

            
        }

        if (other.gameObject.CompareTag("DoT"))
        {
            Destroy(other.gameObject);
            // Each DoT pickup adds ten one-point ticks, so one pickup costs 10 damage over about
            // 10 seconds.
            ApllyDoT(10);
            AudioManager.Instance.Play("Negative");

        }

        if (other.gameObject.CompareTag("Fragile"))
        {
            Destroy(other.gameObject);
            // The flag is set to true just above, so the else branch never runs here. A fragile
            // box takes 20 per hit instead of 10.
            isFragile = true;
            if (isFragile == true)
            {
                hit = 20;
            }
            else
            {
                hit = 10;
            }
        }
    }

    /// <summary>
    /// Only the first entry starts the coroutine. Later calls just join the running list, so
    /// several pickups stack their ticks.
    /// </summary>
    public void ApllyDoT(int ticks)
    {
        if(DoTTimer.Count <= 0)
        {
            DoTTimer.Add(ticks);
            StartCoroutine(DoT());
        }
        else
        {
            DoTTimer.Add(ticks);
        }
    }

    /// <summary>
    /// Every entry loses one tick per pass, but damage rises by only 1 per pass however many
    /// entries there are. Overlapping pickups therefore extend the effect rather than multiply it.
    /// </summary>
    IEnumerator DoT()
    {
        while(DoTTimer.Count > 0)
        {
            for(int i = 0; i < DoTTimer.Count; i++)
            {
                DoTTimer[i]--;
                particles.SetActive(true);
            }
            currentDamage += 1;
            // Removing entries once they reach zero is what ends the loop. An entry added with 0
            // ticks would go negative and never be removed.
            DoTTimer.RemoveAll(i => i == 0);
            yield return new WaitForSeconds(1.0f);
        }
        particles.SetActive(false);
    }
    /// <summary>
    /// The checks run in ascending order, so the highest band reached sets the last face. From 21
    /// to 29 no branch matches and the face is left as it was.
    /// </summary>
    void CheckCurrentDamage()
    {
        // This fires on every FixedUpdate while damage stays at or above 100, so the lose screen
        // and song are triggered again each physics step.
        if (currentDamage >= 100)
        {
            SetLoseText();
        }

        /// FACES
        // Set different faces based on the current health level
        if (currentDamage <= 20)
        {
            swapFace(happyFace);
        }
        if (currentDamage >= 30)
        {
            swapFace(neutralFace);
        }
        if (currentDamage >= 50)
        {
            swapFace(sadFace);
        }

        if (currentDamage >= 80)
        {
            // The bar pulses from 80 and stops once damage drops back below it.
            myDamageBarAnimation.SetBool("PlayDamagePulse", true);
            swapFace(distressedFace);
        }
        else
        {
            myDamageBarAnimation.SetBool("PlayDamagePulse", false);
        }
    }

    void SetLoseText()
    {
        loseTextObject.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        isDead = true;
        // This freezes Time.timeScale, which stops Invoke, WaitForSeconds and FixedUpdate.
        // Whatever code resumes play has to restore it.
        Time.timeScale = 0f;
        AudioManager.Instance.Play("LoseSong");
    }

    void ReturnColortoNormal()
    {
        pRenderer.material.SetColor("_Color", originalColor);
    }

    public void takeDamage()
    {
        // A missing AudioManager must not stop the hit from counting, so any exception from the
        // sound is swallowed.
        try
        {
            AudioManager.Instance.Play("PlayerDamage");
        }
        catch
        {

        }
        currentDamage += hit; /// Apply hit to current damage

        // Change the color of the renderer material to red
        pRenderer.material.SetColor("_Color", Color.red);

        // Invoke the ReturnColorToNormal method after the specified delay
        Invoke("ReturnColortoNormal", 0.3f);
        isPulsing = true;
    }

    
    void swapFace(Material face)
    {
        // Assigning a shared material replaces the renderer's material, so while a hit's red tint
        // is still showing it is put on the new face too.
        pRenderer.material = face;
        if (IsInvoking("ReturnColortoNormal")) pRenderer.material.SetColor("_Color", Color.red);
        currentFace = face;
    }

    /// <summary>
    /// The 0 clamp runs after the face check, so one step can briefly show a face for a negative
    /// value.
    /// </summary>
    void FixedUpdate()
    {
        CheckCurrentDamage();
        if (currentDamage < 0)
        {
            currentDamage = 0;
        }
    }
}
