/*
 * In scene 1, tilting the device hides the tilt guide panel and sets time back to normal speed.
 * Start also resets the static count and hit counters.
 */
using UnityEngine;
using System.Collections;

public class HurdlesCollision : MonoBehaviour
{
    public GameObject JumpGuidePanel;
    public GameObject TiltGuide;
    public GameObject LevelFail;
    public GameObject LevelComplete;

    public static int count;
    public static int hit;
    float acc;
    bool complete;

    HorseController hc = new HorseController();
	// Use this for initialization
	void Start ()
    {
        complete = false;
        // Static fields keep their values across scene loads, so they are zeroed each time an
        // instance starts.
        count = 0;
        hit = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        
        // A change of more than 0.3 either side of acc on the x axis counts as a tilt. The guide
        // is hidden only in build index 1 while it is showing.
        if(Input.acceleration.x < acc-0.3f || Input.acceleration.x > acc+0.3f)
        {
            if(Application.loadedLevel == 1 && TiltGuide != null && TiltGuide.activeSelf)
                {
                    Time.timeScale = 1.0f;
                    TiltGuide.SetActive(false);
                }
        }
        
	}

    void OnCollisionEnter(Collision col)
    {
        
    }

    IEnumerator CompleteDelay()
    {
        yield return new WaitForSeconds(2f);
        if(LevelComplete != null && !complete)
        {
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Finish" && HorseController.FinishLine > 1 && Application.loadedLevel != 1)
        {
        }
    }

    void OnTriggerStay(Collider col)
    {
        
    }
}
