using UnityEngine;

/// <summary>
/// Sits on the Canvas. Plays the walk sound, shows and hides the on-screen controls when the dog
/// says so, and plays the horse's neigh on DogController's swipe up.
/// </summary>
public class GuiManager : MonoBehaviour
{
    public GameObject Controls;
    AudioSource WalkSource;
    AudioSource NeighSource;
    // Use this for initialization
    void Start ()
    {
        WalkSource = gameObject.AddComponent<AudioSource>();
        WalkSource.clip = Resources.Load("walk") as AudioClip;
        WalkSource.loop = true;
        WalkSource.Play();

        NeighSource = gameObject.AddComponent<AudioSource>();
        NeighSource.clip = Resources.Load("neigh") as AudioClip;

        DogController.ShowGuiState += ShowControls;
        DogController.HideGuiState += HideControls;
    }

    void ShowControls()
    {
        Controls.SetActive(true);
    }

    void HideControls()
    {
        Controls.SetActive(false);
    }

    void StopWalkSound()
    {
        WalkSource.Stop();
    }

    void HorseNeighVoice()
    {
        NeighSource.Play();
    }
}
