// A plain stand-in for the Unity engine, not Unity itself: only the members that src/ and the host
// call, each doing the engine's work in its plainest form, and a frame loop (Engine.Run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, which clones the object with its components and children, this copy keeps
        /// only the name, tag and position, has no components and ignores the rotation.
        /// </summary>
        public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = ((GameObject)original).tag };
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy (Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject (string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public void SetActive (bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T> () where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T> ()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Runs the method of that name, public or not, on each of its components.
        public void SendMessage (string methodName, object value = null)
        {
            // A component without the method is skipped silently, while Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach(Component component in components.ToList())
            {
                component.Call(methodName, value);
            }
        }

        public static GameObject Find (string name)
        {
            // Only the object's own activeSelf is checked, so a child of an inactive parent is
            // still found, unlike Unity, whose Find skips objects that are inactive in the
            // hierarchy.
            return Engine.scene.FirstOrDefault(g => g.activeSelf && g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T> ()
        {
            return gameObject.GetComponent<T>();
        }

        internal object Call (string methodName, object value = null)
        {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, value == null ? null : new[] { value });
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine (IEnumerator routine)
        {
            Engine.Step(routine);
        }

        public void StartCoroutine (string methodName)
        {
            StartCoroutine((IEnumerator)Call(methodName));
        }

        public static void print (object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        /// <summary>
        /// A parent adds only its position. Unlike Unity, the parent's rotation and scale are
        /// ignored.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent (Transform p)
        {
            Vector3 at = position;
            parent = p;
            position = at;
        }

        public void Rotate (Vector3 angles)
        {
            eulerAngles = eulerAngles + angles;
            eulerAngles.y = (eulerAngles.y % 360f + 360f) % 360f;
        }

        // Moves along the object's own axes, turned by its yaw.
        public void Translate (Vector3 translation)
        {
            // Pitch and roll are ignored here, unlike Unity's Translate, which applies the full
            // rotation.
            double yaw = eulerAngles.y * Math.PI / 180;
            float sin = (float)Math.Sin(yaw), cos = (float)Math.Cos(yaw);
            position = position + new Vector3(translation.x * cos + translation.z * sin, translation.y, translation.z * cos - translation.x * sin);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator * (Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2 (float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct RaycastHit
    {
    }

    public class Rigidbody : Component
    {
    }

    public class Animation : Component
    {
    }

    public class Terrain : Component
    {
        public static Terrain activeTerrain;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size;
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f;
        public static int frameCount;
    }

    public enum TouchPhase
    {
        Began, Moved, Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The host sets this state; tap and touches last until the end of the coming frame.
    public static class Input
    {
        public static Vector3 acceleration;
        public static bool tap;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;

        /// <summary>
        /// The button index is ignored, so any press counts as any button.
        /// </summary>
        public static bool GetMouseButtonDown (int button)
        {
            return tap;
        }

        public static Touch GetTouch (int index)
        {
            return touches[index];
        }
    }

    public static class Debug
    {
        public static void Log (object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static int loadedLevel;
    }

    /// <summary>
    /// Each trigger of the controller table enters its state at normalizedTime 0; every clip
    /// lasts 1 s.
    /// </summary>
    public class Animator : Component
    {
        public Dictionary<int, string> controller = new Dictionary<int, string>();
        public string state;
        public float normalizedTime;

        public static int StringToHash (string name)
        {
            // string.GetHashCode is used in place of Unity's own hash, so the values differ from
            // Unity's and, in .NET, from one process to the next.
            return name.GetHashCode();
        }

        public void SetTrigger (int id)
        {
            if(controller.TryGetValue(id, out string next))
            {
                state = next;
                normalizedTime = 0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
        {
            // The layer index is ignored, as there is a single layer.
            return new AnimatorStateInfo { fullPathHash = StringToHash(state), normalizedTime = normalizedTime };
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
    }

    // Prints the clip's name in place of sound.
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play ()
        {
            Console.WriteLine("play " + clip.name);
        }

        public void Stop ()
        {
            Console.WriteLine("stop " + clip.name);
        }

        public static void PlayClipAtPoint (AudioClip clip, Vector3 position)
        {
            Console.WriteLine("play " + clip.name);
        }
    }

    // Loads src/Resources/NAME.*, which the build copies beside the program.
    public static class Resources
    {
        public static Object Load (string path)
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            if(file == null)
            {
                return null;
            }
            if(file.EndsWith(".wav"))
            {
                return new AudioClip { name = path };
            }
            GameObject prefab = new GameObject(path);
            Engine.scene.Remove(prefab);
            return prefab;
        }
    }

    public class WaitForSeconds
    {
        internal float due;

        // A routine makes its wait as it yields it, so the game time now is when the wait starts.
        public WaitForSeconds (float seconds)
        {
            due = Time.time + seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// The frame loop, in fixed frames of 1/30 s. scenes are the build settings that
    /// SceneManager.LoadScene builds from.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static Action[] scenes;
        internal static int load = -1;
        internal static Dictionary<IEnumerator, int> routines = new Dictionary<IEnumerator, int>();
        internal static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Run (float seconds)
        {
            for(int n = (int)Math.Round(seconds * 30); n > 0; n--)
            {
                Time.frameCount++;
                // Every frame advances a fixed timeScale / 30 s, unlike Unity's measured frame
                // time.
                Time.deltaTime = Time.timeScale / 30f;
                Time.time += Time.deltaTime;
                foreach(MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => !b.started))
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                Physics();
                foreach(MonoBehaviour behaviour in Active<MonoBehaviour>())
                {
                    behaviour.Call("Update");
                }
                Resume(false);
                foreach(Animator animator in Active<Animator>())
                {
                    animator.normalizedTime += Time.deltaTime;
                }
                Input.tap = false;
                Input.touches = new Touch[0];
                Resume(true);
                foreach(var d in destroys.Where(d => d.due <= Time.time).ToList())
                {
                    destroys.Remove(d);
                    if(d.obj is Component c)
                    {
                        c.gameObject.components.Remove(c);
                    }
                    scene.Remove(d.obj as GameObject);
                }
                if(load >= 0)
                {
                    scene.Clear();
                    routines.Clear();
                    destroys.Clear();
                    touching.Clear();
                    Application.loadedLevel = load;
                    load = -1;
                    scenes[Application.loadedLevel]();
                }
            }
        }

        static List<T> Active<T> ()
        {
            return scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        // Boxes that begin to overlap send OnTriggerEnter if either is a trigger, else OnCollisionEnter.
        static void Physics ()
        {
            List<Collider> boxes = Active<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach(Collider a in boxes)
            {
                foreach(Collider b in boxes.Where(b => b != a && Overlap(a.transform.position, b.transform.position, a.size + b.size)))
                {
                    now.Add((a, b));
                    if(touching.Contains((a, b)))
                    {
                        continue;
                    }
                    if(a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
                    }
                }
            }
            touching = now;
        }

        static bool Overlap (Vector3 a, Vector3 b, Vector3 size)
        {
            return Math.Abs(a.x - b.x) * 2 < size.x && Math.Abs(a.y - b.y) * 2 < size.y && Math.Abs(a.z - b.z) * 2 < size.z;
        }

        // A routine waits on null for the next frame, on WaitForSeconds for game time, and on
        // WaitForEndOfFrame for the end of the frame.
        static void Resume (bool endOfFrame)
        {
            foreach(var routine in routines.ToList())
            {
                object wait = routine.Key.Current;
                if(wait is WaitForEndOfFrame == endOfFrame && (endOfFrame || routine.Value != Time.frameCount) && !(wait is WaitForSeconds w && w.due > Time.time))
                {
                    Step(routine.Key);
                }
            }
        }

        internal static void Step (IEnumerator routine)
        {
            routines[routine] = Time.frameCount;
            if(!routine.MoveNext())
            {
                routines.Remove(routine);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene (int sceneBuildIndex)
        {
            Engine.load = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.UI
{
}
