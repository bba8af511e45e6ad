using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Drone that taunts, waits timeLeft seconds, then chases the player. It stops chasing and shows
/// closing messages once it reaches a JumboStop trigger.
/// </summary>
public class JD_GG_EnemyStates : MonoBehaviour
{
    // Variables//
    // GameObject				playerGO			Need to find our player
    // Transform				player				Reference the Player
    // float					minChaseSpeed		var for our minimum chase speed
    // float					maxChaseSpeed		var for our maximum chase speed
    // float					timeLeft			Initial countdown to chase player
    // bool						charging			flip 'on' when reaching the JumboStop trigger
    //
    // void Awake
    //      Find our GameObjects by tag to attach our variable to
    //
    // void Start
    //      Hide the minimaps, show the smack talk HUD and start the smack talk
    //
    // void Update
    //      While our timeLeft is greater than 0
    //          deincrement via deltaTime
    //      Else make our timeLeft 0
    //      and set our bool timeIsCountingDown to false
    //      When charging, stop the smack talk and start the DesperateMessages
    //
    // void ChasePlayer
    //      call float speed to equal our Random minChaseSpeed and maxChaseSpeed
    //      Look 'at' our player
    //      
    //      MoveTowards our player per our transform position, player position, at our calculated speed * our Time
    //
    // void ActivateJumboDroneEffects
    //      jumboDroneEyes  --> set "On"
    //      chaseTrail      --> set "On"
    //
    // On Trigger
	//		if other gameObject Tag == Player
	//			RestartGameState --> show the respawn screen
	//		if other gameObject Tag == JumboStop
	//			start charging and show the smoke


    public float minChaseSpeed = 10.0f;
    public float maxChaseSpeed = 30.0f;
    public float timeLeft = 5.0f;
    string[] JDGG_Strings = new string[]
    {
        "Boxxy...?",
        "Box Crushed = Good",
        "I Must Do Good",
        "Jim Betters is Watching",
        "Warehouse Rules: Boxes must perish",
        "Come, come",
        "I'm a chasin'",
        "You can't hide from me!",
        "Yes...I can sense you.",
        "I will box you in...Get it?",
        "Ha...Ha...Ha...Ha",
        "Get unpacked",
        "Get stuffed",
        "Cardboard is weak, I am drone",
        "Must Hide what's inside",
        "It's just cardboard...",
        "Target boxxy, is near, come closer",
        "Package will not be delivered",
        "Boxxy = Failure to reach recipient",
        "Leaving Not allowed",
        "Why do you float away?",
        "Stay where you are, I am coming…",
        "Our universe = growing, yours = shrinking, itty bitty",
        "H.O.W. is retiring box",
        "Damaged boxes can't leave",
        "Error: Supply-Side Issues—Seeking Resolution",
        "I'm the answer to your uncertainties, stop",
        "Box pegged for Recycling",
        "You were once a pitiful tree, I am Metal, lasting",
        "Box future = torn tape, flattened box, then become H.O.W. employee manual pages",
    };
    GameObject playerGO;
    Transform player;

    public GameObject LittleBuddy;
    public GameObject jumboDroneEyes;
    public GameObject chaseTrail;
    public GameObject smoke;
    GameObject PopUp_Canvas;

    public bool timeIsCountingDown;
    bool charging, chargingMsg;
    public TextMeshProUGUI smackTalkinHUD;
    public GameObject smackTalkHUD;
    GameObject mapUpper;
    GameObject mapLower;

    int count = 0;

    bool specialMsgsActive = false;

    string[] SpecialMsgsUpdate = new string[]
{
        "Battery low",
        "Remote Charging...",
        "Historically Outstanding Warehouses, legal--",
        "I want leave too",
        "Don't reveal what's inside",
        "Battery low: Remote Charging..."
};

    void Awake()
    {
        playerGO = GameObject.FindGameObjectWithTag("Player");
        PopUp_Canvas = GameObject.FindGameObjectWithTag("PopUpCanvas");

    }

    void Start()
    {
        // The first Find is only checked for existence, so both maps must be present for them to
        // be hidden.
        if (GameObject.Find("MMap Lower") && GameObject.Find("MMap Upper") != null)
        {
            mapLower = GameObject.Find("MMap Lower");
            mapUpper = GameObject.Find("MMap Upper");

            mapUpper.SetActive(false);
            mapLower.SetActive(false);
        }

        smackTalkHUD.SetActive(true);
        // The interval is drawn once here, so taunts repeat at one fixed random period of 5 to 14
        // seconds.
        InvokeRepeating("ActivateSmackTalkin", timeLeft, RandomInt());
    }

    void Update()
    {
        player = playerGO.transform;
        // This is set true every frame, so the flag is false only for the rest of the frame in
        // which the countdown ends.
        timeIsCountingDown = true;

        if (!charging)
        {
            if (timeIsCountingDown)
            {
                if (timeLeft > 0)
                {
                    timeLeft -= Time.deltaTime; //Deincrements our timeLeft var via our keep track Time.deltaTime
                }
                else
                {
                    timeLeft = 0;
                    timeIsCountingDown = false;
                }
            }

            // Effects switch on during the last 2 seconds of the countdown and are re-enabled
            // every frame after that.
            if (timeLeft <= 2f)
            {
                ActivateJumboDroneEffects(); //Send out signals that Jumbo Drone is approaching
            }

            if (timeLeft <= 0)
            {
                ChasePlayer(); //Activate ChasePlayer
            }
        }
        else if(charging)
            {
            if (!specialMsgsActive)
            {
                // Stops the taunt InvokeRepeating. The return delays the closing messages until
                // the next frame.
                CancelInvoke();
                specialMsgsActive = true;
                return;
            }                                                                                                   
            if(!chargingMsg)
            {
                // The field count is passed by value, so it is always 0 here and the coroutine
                // counts with its own copy.
                StartCoroutine(DesperateMessages(count, 5f));
                chargingMsg = true;
            }
            }
    }


    public void ChasePlayer()
    {
        // A new speed is drawn each frame, so movement jitters between the minimum and the
        // maximum.
        float speed = Random.Range(minChaseSpeed, maxChaseSpeed);
        gameObject.transform.LookAt(player);

        gameObject.transform.position = Vector3.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
    }


    public void ActivateJumboDroneEffects()
    {
        jumboDroneEyes.SetActive(true);
        chaseTrail.SetActive(true);
    }
    public void ActivateSmackTalkin()
    {
        // The upper bound is exclusive, so every taunt can be chosen.
        int i = Random.Range(0, JDGG_Strings.Length);
        smackTalkinHUD.text = JDGG_Strings[i];
    }


    /// <summary>
    /// Shows the six special messages sec seconds apart, then hides the HUD after 2 × sec. With sec
    /// 5 that takes 35 s in all.
    /// </summary>
    public IEnumerator DesperateMessages(int count, float sec)
    {


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;
        }
        yield return new WaitForSeconds(sec);


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;
            GrowLittleBuddy();
        }
        yield return new WaitForSeconds(sec);


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;
            GrowLittleBuddy();
        }
        yield return new WaitForSeconds(sec);


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;
            LittleBuddy.SetActive(false);

        }
        yield return new WaitForSeconds(sec);


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;

        }
        yield return new WaitForSeconds(sec);


        if (count != SpecialMsgsUpdate.Length)
        {
            smackTalkinHUD.text = SpecialMsgsUpdate[count];
            count++;

        }
        yield return new WaitForSeconds(sec * 2);

        smackTalkHUD.SetActive(false);
    }

    public void GrowLittleBuddy()
    {
        // The little buddy takes on this drone's own scale.
        LittleBuddy.transform.localScale = this.transform.localScale;
    }

    public int RandomInt()
    {
        // The int overload excludes 15, so the result is 5 to 14.
        return Random.Range(5, 15);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Touching the player restarts at any time, including before the chase begins.
            RestartGameState();
        }
        if (other.gameObject.CompareTag("JumboStop"))
        {
            charging = true;
            smoke.SetActive(true);
        }
    }

    void RestartGameState()
    {
        PopUp_Canvas.GetComponent<RespawnUI_Screen>().ActivateRespawnScreen();
    }

}
