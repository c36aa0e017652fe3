// Stand-in for the Unity engine, which is not on these machines: the objects, components and
// frame loop that the scripts in src/ use, plus Host, the calls by which a host program or a
// test plays the engine's side (frames, the scene list, input, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj, float t = 0f)
        {
            // A component passed in is cast to GameObject and throws here, unlike Unity, where
            // Destroy removes just that component.
            Host.At(t, null, () => Host.dying.Add((GameObject)obj));
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.components.Clear();
            foreach (var component in source.components)
            {
                copy.Attach(component.Copy());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.parent = parent;
            return copy as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.All<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToList())
            {
                // A component without the method is passed over silently in this stub, while Unity
                // logs an error when no component on the object receives the message.
                Host.Send(component, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag gives null in this stub, while Unity throws for a tag not defined in
            // its tag list.
            return Host.objects.FirstOrDefault(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Transform parent;

        public Vector3 right => new Vector3(MathF.Cos(rotation.angle * MathF.PI / 180), MathF.Sin(rotation.angle * MathF.PI / 180), 0);
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        int invokes;

        public void Invoke(string methodName, float time)
        {
            invokes++;
            Host.At(time, gameObject, () => { invokes--; Host.Send(this, methodName); });
        }

        public bool IsInvoking()
        {
            return invokes > 0;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Host.Step(gameObject, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> dying = new List<GameObject>();
        static readonly List<(float due, GameObject owner, Action action)> timers = new List<(float, GameObject, Action)>();
        internal static List<string> scenes = new List<string>();
        internal static int active, loading = -1;
        static int frame;
        internal static KeyCode[] keys = new KeyCode[0];
        public static float horizontal;
        public static bool quit;

        static float time => frame * Time.deltaTime;

        // An empty scene: the first of the build's scene list is active.
        public static void Reset(params string[] buildScenes)
        {
            objects.Clear();
            dying.Clear();
            timers.Clear();
            scenes = buildScenes.ToList();
            active = frame = 0;
            loading = -1;
            horizontal = 0;
            quit = false;
            Time.timeScale = 1f;
        }

        // A game object that lives outside the scene, as a prefab does.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        // One frame of 0.02 s, with the given keys pressed down in it.
        public static void Frame(params KeyCode[] pressed)
        {
            keys = pressed;
            frame++;
            List<MonoBehaviour> starting;
            while ((starting = All<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var behaviour in starting)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in All<MonoBehaviour>())
            {
                Send(behaviour, "FixedUpdate");
            }
            // Bodies only fall and drift here; nothing collides and no collision message is sent,
            // unlike Unity's physics, so hosts and tests send those themselves.
            foreach (var body in All<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                var position = body.transform.position;
                body.transform.position = new Vector3(position.x + body.velocity.x * Time.deltaTime, position.y + body.velocity.y * Time.deltaTime, position.z);
            }
            foreach (var behaviour in All<MonoBehaviour>())
            {
                Send(behaviour, "Update");
            }
            (float due, GameObject owner, Action action) next;
            while ((next = timers.Where(t => t.due <= time + 0.001f).OrderBy(t => t.due).FirstOrDefault()).action != null)
            {
                timers.Remove(next);
                if (next.owner == null || objects.Contains(next.owner))
                {
                    next.action();
                }
            }
            objects.RemoveAll(dying.Contains);
            dying.Clear();
            if (loading >= 0)
            {
                objects.Clear();
                active = loading;
                loading = -1;
            }
        }

        internal static List<T> All<T>()
        {
            return objects.SelectMany(o => o.components).OfType<T>().ToList();
        }

        internal static void At(float delay, GameObject owner, Action action)
        {
            timers.Add((time + delay, owner, action));
        }

        internal static void Step(GameObject owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                At(wait == null ? Time.deltaTime : wait.seconds, owner, () => Step(owner, routine));
            }
        }

        internal static void Send(Component component, string methodName, params object[] args)
        {
            var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, args);
        }
    }
}
