using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The horse sets off on the "Mount" press of the dog's intro and runs forward at Hspeed, which
/// HorseSpeed cuts and restores.
/// </summary>
public class HorseController : MonoBehaviour
{
    public static float Hspeed;
    public static int FinishLine; // how often the horse has entered the finish
    private bool isRunning;
    // Use this for initialization
    void Start ()
    {
        Hspeed = 8;
        FinishLine = 0;
        isRunning = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if(CrossPlatformInputManager.GetButtonDown("Mount"))
        {
            isRunning = true;
        }
        if(isRunning)
        {
            transform.Translate(Vector3.forward * Hspeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Finish")
        {
            FinishLine++;
        }
    }
}
