// Stand-in for the Unity engine, which is not on these machines: its value types, 2D physics
// components, audio, animation, input, time and log, as far as the scripts in src/ use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 down => new Vector2(0, -1);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Only the turn about z, the one axis a 2D scene uses.
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    // A box of the given size, centred on the object.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var box in Host.All<Collider2D>())
            {
                Vector2 centre = box.transform.position;
                float enter = 0, exit = distance;
                if (Crosses(origin.x, direction.x, centre.x, box.size.x, ref enter, ref exit) && Crosses(origin.y, direction.y, centre.y, box.size.y, ref enter, ref exit) && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        // Narrows [enter, exit] to the stretch of the ray inside the box along one axis.
        static bool Crosses(float origin, float direction, float centre, float size, ref float enter, ref float exit)
        {
            float low = centre - size / 2, high = centre + size / 2;
            if (direction == 0)
            {
                return origin >= low && origin <= high;
            }
            float a = (low - origin) / direction, b = (high - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return enter <= exit;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true on Play and never back, while in Unity it is false when there is no
        /// clip or the clip has ended.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public enum KeyCode
    {
        Space = 32,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        X = 120,
        Z = 122
    }

    public static class Input
    {
        /// <summary>
        /// The raw value the host sets, unsmoothed, unlike Unity's keyboard axes, which ease toward
        /// the pressed direction.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Host.horizontal : 0f;
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s that timeScale never changes, unlike Unity, where deltaTime is the scaled
        /// length of the last frame; timeScale here is only stored.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // The top value is never returned.
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    // Loads finish at the end of the frame; the scene left behind loses all its objects.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.scenes[Host.active], buildIndex = Host.active };

        public static void LoadScene(string sceneName) => Load(Host.scenes.IndexOf(sceneName), "'" + sceneName + "'");

        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex, "build index " + sceneBuildIndex);

        static void Load(int index, string scene)
        {
            if (index < 0 || index >= Host.scenes.Count)
            {
                Debug.Log("Scene " + scene + " couldn't be loaded because it is not in the build settings");
                return;
            }
            Host.loading = index;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Playables
{
    // Player.cs imports this namespace and uses nothing in it.
    class Unused
    {
    }
}
