/*
 * Slows the horse after it hits a hurdle. A hit takes 5 off the shared HorseController.Hspeed and
 * starts ColDelay, which sets it to 8 after 3 seconds. ColTime ignores further hits for 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class HorseSpeed : MonoBehaviour
{
    private float ColTime;
	// Use this for initialization
	void Start ()
    {
        ColTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(ColTime > 0)
        {
            ColTime -= Time.deltaTime;
        }
	}

    void OnCollisionEnter(Collision col)
    {
        if(col.collider.transform.root.tag == "Full Hurdle" && ColTime <= 0)
        {
            HorseController.Hspeed -= 5f;
            Debug.Log("Horse speed: " + HorseController.Hspeed);
            ColTime = 2;

            StartCoroutine("ColDelay");
        }
    }

    IEnumerator ColDelay()
    {
        yield return new WaitForSeconds(3);
        HorseController.Hspeed = 8;
    }
}
