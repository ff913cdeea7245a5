using UnityEngine;

public class gameplay : MonoBehaviour
{
    public static int view; // the camera's view: 4 during the dog's intro, 0 in the race
}
