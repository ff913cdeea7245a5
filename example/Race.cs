// A short host that plays the engine's and the editor's part: it builds the scenes as the editor
// would, runs the frames and reads the player's input, one command a line, from standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Race
{
    /// <summary>
    /// Runs Start, then hands each line of standard input to Do until the input ends, so a script
    /// piped in plays a whole session.
    /// </summary>
    static void Main ()
    {
        Start();
        string line;
        while((line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void Start ()
    {
        // Build index 0 makes the "Loading" object and index 1 builds the race. LoadScene only
        // records the index and Engine.Run builds it at the end of a frame, so the scene exists
        // only after the first "wait".
        Engine.scenes = new Action[] { () => new GameObject("Loading").AddComponent<Loading>(), BuildRace };
        // Time, input and scene state are static and outlive a session, so they are reset here so
        // that Start can begin again, as each test does.
        Time.time = 0f;
        Time.timeScale = 1f;
        Input.acceleration = new Vector3();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The first word picks the command and any other word is ignored. A missing argument throws
    /// IndexOutOfRangeException, and a bad number throws from float.Parse.
    /// </summary>
    public static void Do (string line)
    {
        string[] words = line.Split(' ');
        switch(words[0])
        {
            case "wait":
                // Engine.Run rounds seconds × 30 to whole frames, so "wait 0.1" runs 3 frames, and
                // then one status line is printed.
                Engine.Run(float.Parse(words[1]));
                Console.WriteLine(Status());
                break;
            case "press":
                // The player touches the on-screen button wired to this DogController method.
                Input.tap = true;
                // SendMessage calls the method at once with tap already set. Engine.Run clears tap
                // at the end of the next frame. Before the race scene exists, Find gives null and
                // this throws.
                GameObject.Find("Dog").SendMessage(words[1]);
                break;
            case "tilt":
                // Only x is set, and it stays until the next tilt, because Engine.Run does not
                // reset acceleration.
                Input.acceleration = new Vector3(float.Parse(words[1]), 0f, 0f);
                break;
            case "touch":
                // The phase must spell a TouchPhase member (Began, Moved or Ended) or Enum.Parse
                // throws. The touch lasts only until the end of the next frame.
                Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(words[1]), position = new Vector2(0f, float.Parse(words[2])) } };
                break;
        }
    }

    static string Status ()
    {
        string status = $"{Time.time:0.00}s level {Application.loadedLevel} view {gameplay.view}";
        GameObject dog = GameObject.Find("Dog");
        // Dog is null in the loading scene, and this check keeps those status lines short. The
        // Horse is looked up only when the Dog exists.
        if(dog != null)
        {
            Transform t = dog.transform, horse = GameObject.Find("Horse").transform;
            status += $" dog x {t.position.x:0.00} z {t.position.z:0.00} yaw {t.eulerAngles.y:0.00} {dog.GetComponent<Animator>().state}"
                + $" horse z {horse.position.z:0.00} Hspeed {HorseController.Hspeed} complete {GameOver.isComplete} fail {GameOver.isFail}";
        }
        return status + " active: " + string.Join(", ", Engine.scene.Where(g => g.activeSelf).Select(g => g.name));
    }

    // Scene 1, the race: the dog's lane at x 0, the horse's at x 3.
    static void BuildRace ()
    {
        Terrain.activeTerrain = new GameObject("Terrain").AddComponent<Terrain>();

        GameObject dog = Box("Dog", "Dog", 0f, 0f, new Vector3(1f, 1f, 1f), true);
        dog.AddComponent<Rigidbody>();
        Animator animator = dog.AddComponent<Animator>();
        animator.state = "Base Layer.Idle";
        // Pairs of trigger name and state name. Each trigger's hash maps to "Base Layer." plus the
        // state, so SetTrigger(StringToHash("run")) enters "Base Layer.Run".
        string[] triggers = { "run", "Run", "walk", "Walk", "jump", "Jump", "lowjump", "LowJump", "howling", "StartHowling",
            "endhowl", "EndHowling", "idle", "Idle", "death", "Death", "standup", "Stand Up" };
        for(int i = 0; i < triggers.Length; i += 2)
        {
            animator.controller[Animator.StringToHash(triggers[i])] = "Base Layer." + triggers[i + 1];
        }
        dog.AddComponent<DogController>();

        GameObject horse = Box("Horse", "Horse", 3f, 0f, new Vector3(1f, 1f, 1f), false);
        horse.AddComponent<HorseController>();
        horse.AddComponent<HorseSpeed>();

        // Bars sit at z 25 and 29 and x 1.5, 8 wide, so both lanes overlap them: dog |0 − 1.5| × 2
        // = 3 < 1 + 8. The bar is not a trigger, so the horse gets OnCollisionEnter and the dog, a
        // trigger, gets OnTriggerEnter.
        for(int i = 1; i <= 2; i++)
        {
            GameObject hurdle = new GameObject("Hurdle " + i) { tag = "Full Hurdle" };
            hurdle.transform.position = new Vector3(1.5f, 0f, 21f + 4f * i);
            Box("Bar", "Untagged", 1.5f, 21f + 4f * i, new Vector3(8f, 1f, 0.2f), false).transform.SetParent(hurdle.transform);
        }
        // In the dog's lane only: the horse's |3 − 0| × 2 = 6 is not below 1 + 1.
        Box("PowerUp", "powerup", 0f, 35f, new Vector3(1f, 1f, 1f), true);
        Box("Finish", "Finish", 1.5f, 90f, new Vector3(8f, 2f, 1f), true).AddComponent<GameOver>();

        GameObject canvas = new GameObject("Canvas");
        GameObject tiltGuide = new GameObject("TiltGuide");
        tiltGuide.transform.SetParent(canvas.transform);
        GameObject controls = new GameObject("Controls");
        controls.transform.SetParent(canvas.transform);
        // Starts inactive, so GameObject.Find("Controls") gives null until ShowControls runs.
        controls.SetActive(false);
        canvas.AddComponent<GuiManager>().Controls = controls;
        dog.AddComponent<HurdlesCollision>().TiltGuide = tiltGuide;
    }

    /// <summary>
    /// Size is the full extent along each axis, as Overlap compares doubled centre distances with
    /// summed sizes. Every box stands at y 0.
    /// </summary>
    static GameObject Box (string name, string tag, float x, float z, Vector3 size, bool isTrigger)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, 0f, z);
        Collider collider = box.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = isTrigger;
        return box;
    }
}
