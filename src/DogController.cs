/*
 * Runs the dog in a race. Start begins startRun, which holds the dog for a scripted run-up and
 * then raises ShowGuiState and sets startRace. Each frame Update keeps the dog upright at terrain
 * height and moves it forward at speed until a GameOver flag is set. Update also changes speed
 * from the race button, steers from the touch buttons or tilt, and moves animations on when states
 * finish. Triggers handle hurdles, power-ups and the finish. Update and the coroutines all write
 * speed, so the last write in a frame wins.
 */
using UnityEngine;
using UnityStandardAssets;
using UnityStandardAssets.Utility;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;

public class DogController : MonoBehaviour
{
    gameplay gp = new gameplay();

    AudioClip powerUp;
    AudioSource PowerUpSource;
    AudioClip hitsound;
    GameObject EnergyEffect;

    public delegate void GuiState ();// add for notify start and i have runned
    /// <summary>
    /// Raised once at the end of startRun. Being static, listeners can subscribe without a
    /// reference to the dog.
    /// </summary>
    public static event GuiState ShowGuiState;
    public static event GuiState HideGuiState;

    /// <summary>
    /// Start sets it false, and startRun sets it true only after the run-up, once speed reaches 4.
    /// </summary>
    public static bool startRace; //for in another source to change from false to true
    /// <summary>
    /// Spos and Fpos hold the start and end heights of the first touch for OnTouchJump.
    /// </summary>
    private float Spos;
    private float Fpos;
    private Animation anim;
    private Animator _animator;
    /// <summary>
    /// Parameter hashes such as jump and run are passed to SetTrigger. The "Base Layer." hashes are
    /// full state paths compared with fullPathHash in Update, so they must match the controller's
    /// layer and state names.
    /// </summary>
    private int jumpHash = Animator.StringToHash ("jump");
    private int lowjumpHash=Animator.StringToHash ("lowjump");
    private int jumpstate=Animator.StringToHash ("Base Layer.Jump");
    private int lowjumpstate=Animator.StringToHash ("Base Layer.LowJump");
    private int deathstate = Animator.StringToHash ("Base Layer.Death");
    private int standupstate = Animator.StringToHash ("Base Layer.Stand Up");
    //
    private int starthowlingstate = Animator.StringToHash ("Base Layer.StartHowling");
    private int endhowlingstate = Animator.StringToHash ("Base Layer.EndHowling");
    //
    private int runHash = Animator.StringToHash ("run");
    private int walkHash = Animator.StringToHash ("walk");
    private int standupHash = Animator.StringToHash ("standup");
    private int deathHash = Animator.StringToHash ("death");
    //
    private int startHowlHash = Animator.StringToHash ("starthowl");
    private int endHowlHash = Animator.StringToHash ("endhowl");
    private int howlingHash = Animator.StringToHash ("howling");

    private int idleHash = Animator.StringToHash ("idle");

    /// <summary>
    /// The window in seconds after a tap in which a second mouse press turns a low jump into a high
    /// jump.
    /// </summary>
    private float doubleClickTimeLimit = 0.25f;

    private bool isDoubleClick;
    private bool isMoveLeft;
    private bool isMoveRight;

    private Vector3 pos;
    private Vector3 dir;

    /// <summary>
    /// Set to 5 by a hurdle hit and counted down in Update. While it is positive, further hurdle
    /// contacts only play the sound.
    /// </summary>
    private float collisionSpan; // use when hitting the Hurdle
    /// <summary>
    /// Forward speed in units per second: 0 during the run-up, 4 cruising, 2 after a hurdle hit,
    /// about 10 at most from the race button, 12 in a jump burst and 15 in a power-up.
    /// </summary>
    private float speed;

    private bool isTilt;
    private float angleX;
    private float angleZ;

    RaycastHit hit;

    private bool isRacing;
    /// <summary>
    /// True from a hurdle hit until PowerRegain; while set, holding the race button adds no speed.
    /// </summary>
    private bool collision;
    private bool camRotation;
    private Rigidbody rb;// for control the double Rigidhurdle's position
    // Use this for initialization
    void Start ()
    {
        rb = gameObject.GetComponent<Rigidbody> ();

        EnergyEffect = Resources.Load("EnergyBall") as GameObject;

        // Each Start adds a new AudioSource used only for the power-up clip.
        PowerUpSource = gameObject.AddComponent<AudioSource>();

        powerUp = Resources.Load("powerup") as AudioClip;

        PowerUpSource.clip = powerUp;
        PowerUpSource.volume = 1.0f;
        PowerUpSource.loop = false;

        hitsound = Resources.Load("Punch Sound Effect") as AudioClip;

        camRotation = false;
        collision = false;

        isRacing = false;

        startRace = false;

        angleX = 0f;
        angleZ = 0f;
        isTilt = false;

        isMoveRight = false;
        isMoveLeft = false;

        pos = gameObject.transform.position;
        isDoubleClick = false;

        _animator = GetComponent<Animator> ();

        collisionSpan = 0f;

        // for working about start the game
        StartCoroutine (startRun());
    }

    //below two id for the long press button to limit the power
    public void OnRaceDown()
    {
        isRacing = true;
    }
    public void OnRaceUp()
    {
        isRacing = false;
    }

    //control the wolf start the game in the very begining
    IEnumerator startRun()
    {
        gameplay.view = 4;

        // Zero speed keeps the dog in place for the first 2 seconds, even though Update still
        // translates it.
        speed = 0;
        yield return new WaitForSeconds(2f);
        _animator.SetTrigger(runHash);

        // Presses and releases the "Mount" virtual button in one step, so code polling
        // CrossPlatformInputManager sees a single press.
        CrossPlatformInputManager.SetButtonDown("Mount");
        CrossPlatformInputManager.SetButtonUp("Mount");

        yield return new WaitForSeconds(1.7f);
        gameplay.view = 0;

        speed = 4;
        //Notify subscribers
        if(ShowGuiState != null)
        {
            ShowGuiState();
        }
        startRace = true; //change the value true after the running start
    }

    //control the touch panel
    public void MoveRightDown()
    {
        isMoveRight = true;
    }

    public void MoveRightUp()
    {
        isMoveRight = false;
    }

    public void MoveLeftDown()
    {
        isMoveLeft = true;
    }

    public void MoveLeftUp()
    {
        isMoveLeft = false;
    }

    void OnTriggerEnter(Collider col)
    {
        // Checking the root tag lets any child collider of a hurdle count. The sound plays on
        // every contact, but only the first hit in 5 seconds slows the dog. For example, a hit at
        // t=0 sets speed 2, PowerRegain restores speed 4 at t=1, and hits before t=5 only play the
        // sound. The return skips the power-up and finish checks for that collider.
        if(col.gameObject.transform.root.tag == "Full Hurdle") 
        {
            AudioSource.PlayClipAtPoint(hitsound, col.gameObject.transform.position);

            if(collisionSpan <= 0)
            {
                collision = true; // make the dog back for 1 sec
                _animator.SetTrigger (walkHash);
                speed = 2f;
                collisionSpan = 5f;
                StartCoroutine (PowerRegain());
                return;
            }
        }

        if(col.gameObject.tag == "powerup")
        {
            // Deactivating the pickup stops it from triggering again.
            col.gameObject.SetActive(false);
            StartCoroutine(PowerUp(3));
 
        }

        if(col.gameObject.tag == "Finish")
        {
            speed = 0;
            _animator.SetTrigger(howlingHash);
            // Removing the Rigidbody stops physics from moving the dog after the finish.
            Destroy(rb);
        }
           
    }

    IEnumerator PowerUp(int duration)
    {
         PowerUpSource.Play();
         // The effect is spawned just above and ahead of the dog and parented to it so it follows.
         // It is destroyed after 0.8 s.
         GameObject effect = Instantiate(EnergyEffect, new Vector3(transform.position.x + 0.1f, transform.position.y + 1f, transform.position.z + 1f), Quaternion.identity) as GameObject;
         effect.transform.SetParent(gameObject.transform);
         Destroy(effect, 0.8f);

         speed = 15;
         yield return new WaitForSeconds(duration);
         // The speed drops 0.5 per frame rather than per second, so 15 falls to 10 in 10 frames.
         // After that, Update's decay brings it back toward 4.
         while(speed > 10)
         {
             speed -= 0.5f;
             yield return null;
         }
        yield return null;
    }

    IEnumerator JumpPower()
    {
        // Saves the speed, bursts to 12 for 0.3 s, then steps down 0.5 per frame. For example,
        // from 4 it takes 16 frames. If prevSpeed is already 12 or more, the loop is skipped and
        // speed stays 12.
        float prevSpeed = speed;
        speed = 12;
        yield return new WaitForSeconds(0.3f);
        while(speed > prevSpeed){
            speed -= 0.5f;
            yield return null;
        }
        yield return null;
    }

    IEnumerator PowerRegain()
    {
        // Ends the hurdle slowdown after one second. It is also started after the stand-up
        // animation, to resume running at 4.
        yield return new WaitForSeconds(1f);
        collision = false;
        _animator.SetTrigger (runHash);
        speed = 4;
    }

    // Update is called once per frame
    void Update ()
    {
        // Clears pitch and roll but keeps yaw. The height is the terrain object's origin y, not
        // the surface height under the dog.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);// Keep on the ground
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.transform.position.y, transform.position.z);
        if(isTilt)
        {
            TiltControl();
        }


        // Only the forward movement stops here; steering and animation updates below still run
        // after the game ends.
        if(!GameOver.isComplete && !GameOver.isFail)//if do complete, the Dog will stop moving
        {
            transform.Translate(Vector3.forward* speed*Time.deltaTime);
        }


        // Holding the race button adds 0.2 per frame, not per second, while speed is at most 10.
        // From 4, roughly 30 frames reach the 10.2 cap. When not racing, speed above 4 decays by
        // 0.5 per second. During a hurdle slowdown neither branch runs.
        if(isRacing && !collision)
        {
            if (speed <= 10)
            {
                speed += 0.2f;
            }
            
            
        }else if(!isRacing && speed > 4)
        {
            speed -= 0.5f * Time.deltaTime;
        }

        // Layer 0 drives the chaining below. Jumps hand back to run at 70% through their clip,
        // while the howl and death sequences wait until their clip has played once (normalizedTime
        // above 1).
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo (0);
        if( stateInfo.fullPathHash == jumpstate && stateInfo.normalizedTime > 0.7 )
        {
            _animator.SetTrigger (runHash);
        }
        else if(stateInfo.fullPathHash == lowjumpstate && stateInfo.normalizedTime > 0.7 )
        {
            _animator.SetTrigger (runHash);
        }
        //the second of my upated in the wolf's howling and get down its head
        if(stateInfo.fullPathHash == starthowlingstate && stateInfo.normalizedTime > 1.0f )
        {
            _animator.SetTrigger (endHowlHash);
        }
        else if(stateInfo.fullPathHash == endhowlingstate && stateInfo.normalizedTime > 1.0f )
        {
            _animator.SetTrigger (idleHash);
        }

        // Left wins if both buttons are held. Either turns the dog at 20 degrees per second.
        if(isMoveLeft)
        {
            transform.Rotate(Vector3.up * -20f * Time.deltaTime);
        }else if(isMoveRight)
        {
            transform.Rotate(Vector3.up * 20f * Time.deltaTime);
        }
        //reduce until 0 to let the Dog run
        if(collisionSpan > 0)
        {
            collisionSpan -= Time.deltaTime;
        }

        //animator for Level Fail
        if(stateInfo.fullPathHash == deathstate && stateInfo.normalizedTime > 1.0f)
        {
            _animator.SetTrigger (standupHash);
        }
        else if(stateInfo.fullPathHash == standupstate && stateInfo.normalizedTime > 1.0f)
        {
            StartCoroutine(PowerRegain());
        }
    }

    /// <summary>
    /// Started by Jump on each tap, and decides between a high jump and a low jump.
    /// </summary>
    IEnumerator ClickEvent()
    {
        // Clears a flag left when the second press of a double tap started no Jump of its own.
        isDoubleClick = false;

        // GetMouseButtonDown stays true for the whole frame of the first tap, so waiting past that
        // frame stops the tap from counting as its own second press.
        yield return new WaitForEndOfFrame();

        float count = 0f;

        while(count < doubleClickTimeLimit)
        {
            if(Input.GetMouseButtonDown(0))
            {
                _animator.SetTrigger (jumpHash);//jump
                isDoubleClick = true;
                StartCoroutine (JumpPower());
                yield break;
            }

            count += Time.deltaTime;

            yield return null;
        }

        // Checked because another ClickEvent running at the same time may set the flag during this
        // window; a true flag suppresses the low jump.
        if(!isDoubleClick)
        {
            _animator.SetTrigger (lowjumpHash);//lowjump
        }

        isDoubleClick = false;

    }


    public void Jump()
    {
        StartCoroutine(ClickEvent());
    }

    public void TiltControl()
    {
         // Turns by the sign of the x acceleration alone, with no dead zone, at 20 degrees per
         // second.
         if(Input.acceleration.x > 0)
        {
            transform.Rotate(Vector3.up * 20f * Time.deltaTime);
        }
        else if(Input.acceleration.x < 0)
        {
            transform.Rotate(Vector3.up * -20f * Time.deltaTime);
        }
    }

    public void OnTouchJump()
    {
        // Reads only the first touch. A phase is seen only if this method is called during the
        // frame the touch is in that phase.
        if(Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Spos persists between calls, so the comparison at Ended uses this touch's start
                // and end heights.
                Spos = Input.GetTouch(0).position.y;
            }
        }

        if(Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Fpos = Input.GetTouch(0).position.y;
            }
        }

        if(Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Any touch that ends higher than it began, by any distance, counts as an upward
                // swipe.
                if(Fpos - Spos > 0)
                {
                    // Looks up the Canvas object by name on each call. SendMessage logs an error
                    // if no component on it has the named method.
                    GameObject.Find("Canvas").SendMessage("StopWalkSound");
                    GameObject.Find("Canvas").SendMessage("HorseNeighVoice");
                }
            }
        }
    }
}
