// Stand-in for the Unity engine (UnityEngine), which is not on these machines: the members that the
// game's scripts call, doing the engine's work (Awake at creation, Start before the first Update,
// Update every frame, coroutines, Instantiate of a prefab with its children, tags, PlayerPrefs kept in
// a file) on a clock that the host steps. It draws nothing and plays no sound: sounds and Debug.Log
// lines are printed. EngineLoop is the part that the host example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This class has no == overload, so a destroyed object still compares unequal to null here,
    /// whereas Unity makes it equal null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here; passing a component throws
            // InvalidCastException, while Unity instantiates a component by copying its object.
            return (T)(Object)EngineLoop.Clone((GameObject)(Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = EngineLoop.Clone((GameObject)(Object)original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return (T)(Object)clone;
        }

        // As in Unity, the object goes at the end of the frame
        public static void Destroy(Object obj)
        {
            EngineLoop.destroyQueue.Add(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            return EngineLoop.Live().SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, keepOnLoad, destroyed;
        /// <summary>
        /// Any string is accepted as a tag here, and FindGameObjectsWithTag gives an empty array
        /// for one never used; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is raised on activation here; Unity also calls OnEnable, and OnDisable on
            // deactivation.
            EngineLoop.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            EngineLoop.AwakeAll(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.Live().Where(go => go.tag == tag).ToArray();
        }

        // Calls the method on every script of the object, as a click on its collider does with OnMouseUp
        public void SendMessage(string methodName)
        {
            // A method that no script has is skipped silently here, whereas Unity's SendMessage,
            // requiring a receiver by default, logs an error.
            foreach (var component in components.ToList())
                EngineLoop.Call(component, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartRoutine(this, routine);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Rotates about the object's own axis, as Unity does by default
        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360, length = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            float s = (float)(Math.Sin(half) / length);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    // Blank art: a sprite is its name
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("[sound] " + name);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;
        public bool isDone { get { return done; } internal set { done = value; } }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKey(string name)
        {
            // A key name Unity does not know gives false here; Unity throws ArgumentException.
            return EngineLoop.keysHeld.Contains(name);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public static event Action quitting;

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            // Only the quitting event is raised here and the process keeps running; Unity's player
            // also closes the application.
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in a file in the user's settings folder, read and written at each call
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "VideoPoker", "prefs"); }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    // The player loop: each frame calls Start on new scripts, Update on active ones, resumes the
    // coroutines whose wait is over, then carries out the destroys and the scene load it was asked for.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static double clock;
        private static int frameCount;
        public static readonly HashSet<string> keysHeld = new HashSet<string>();
        internal static string sceneToLoad;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double since;
            public int frame;
        }

        // Live objects, those of the loaded scenes that are active; prefabs are kept inactive
        public static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => go.activeInHierarchy).ToList();
        }

        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            keysHeld.Clear();
            sceneToLoad = null;
            clock = 0;
            Time.time = 0;
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            clock += deltaTime;
            Time.time = (float)clock;
            Time.deltaTime = deltaTime;

            var behaviours = Live().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
                Call(behaviour, "Update");

            foreach (var routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (Ready(routine) && !Step(routine))
                    routines.Remove(routine);
            }

            // Removing a component does not end the coroutines it started: they run on while its
            // object is live, whereas Unity stops the coroutines of a destroyed script.
            foreach (var obj in destroyQueue.ToList())
            {
                var go = obj as GameObject;
                if (go != null)
                    DestroyNow(go);
                else
                    ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            destroyQueue.Clear();

            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                foreach (var go in objects.Where(go => go.transform.parent == null && !go.keepOnLoad).ToList())
                    DestroyNow(go);
                SceneManagement.SceneManager.Build(scene);
            }
        }

        private static void DestroyNow(GameObject go)
        {
            // Unlike Unity, this calls no OnDestroy on the scripts of the object or of its
            // children.
            go.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
                routines.Add(routine);
            return new Coroutine();
        }

        // Runs the coroutine to its next yield; false when it has ended
        private static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            routine.since = clock;
            routine.frame = frameCount;
            return true;
        }

        private static bool Ready(Routine routine)
        {
            if (routine.frame == frameCount)
                return false;
            var wait = routine.body.Current as WaitForSeconds;
            if (wait != null)
                return clock - routine.since >= wait.seconds - 1e-4;
            var operation = routine.body.Current as AsyncOperation;
            // A yielded Coroutine, as from yield return StartCoroutine, is neither a wait nor an
            // operation, so it only waits one frame here; in Unity it waits until the nested
            // coroutine ends.
            return operation == null || operation.isDone;
        }

        // Calls a script's own message method (Awake, Start, Update, OnMouseUp) if it has one
        internal static void Call(Component component, string methodName)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                }
                return;
            }
        }

        // Awake for the scripts of an object and its children once they are active
        internal static void AwakeAll(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var child in go.transform.children.ToList())
                AwakeAll(child.gameObject);
        }

        // Copies an object with its children; the copy's references into the original point into the copy
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, null, map);
            foreach (var component in map.Values.OfType<Component>())
                foreach (var field in Fields(component))
                {
                    Object target;
                    var value = field.GetValue(component) as Object;
                    if (value != null && map.TryGetValue(value, out target))
                        field.SetValue(component, target);
                }
            AwakeAll(clone);
            return clone;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var twin = (Component)Activator.CreateInstance(component.GetType());
                twin.gameObject = copy;
                foreach (var field in Fields(component))
                    field.SetValue(twin, field.GetValue(component));
                copy.components.Add(twin);
                map[component] = twin;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        // The fields Unity would serialize: public and writable
        private static IEnumerable<FieldInfo> Fields(Component component)
        {
            // Only public fields are copied, and a reference value such as a list is shared with
            // the original; Unity also copies private serialized fields and gives the clone its
            // own copy of serialized lists and arrays.
            return component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly);
        }
    }
}
