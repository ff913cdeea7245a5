using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Loading : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        StartCoroutine(LoadingScene());
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Waits 1 s, then loads build index 1. The race scene must sit at that index in Build
    /// Settings.
    /// </summary>
    IEnumerator LoadingScene()
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(1);
    }
}
