// Stand-in for the Unity player: the frame loop the host drives, scenes, time, input, screen, application and log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host's side of the engine: it runs frames, feeds input and reads what the device shows.
    internal static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static Queue<(string target, string method, string arg)> messages = new Queue<(string, string, string)>();
        internal static List<Exception> errors = new List<Exception>();
        internal static TextWriter output = Console.Out;
        internal static TextWriter log = Console.Error;
        internal static bool quit;
        internal static int frame;

        // One frame: messages, Start, Update, FixedUpdate, physics, coroutines, LateUpdate, end of frame, destruction.
        internal static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            while (messages.Count > 0)
            {
                var (target, method, arg) = messages.Dequeue();
                GameObject go = GameObject.Find(target);
                if (go != null)
                {
                    go.SendMessage(method, arg);
                }
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                if (!mb.started && mb.awoken)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
            Call("Update");
            // FixedUpdate runs once per frame after Update here, while Unity runs it before
            // Update, at its own fixed rate, zero or more times a frame.
            Call("FixedUpdate");
            Physics.Step();
            RunCoroutines(false);
            Call("LateUpdate");
            RunCoroutines(true);
            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            SceneManager.Progress();
            Input.EndFrame();
        }

        internal static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !quit; t += Time.deltaTime)
            {
                Frame();
            }
        }

        internal static void Fail(Exception e)
        {
            errors.Add(e);
            log.WriteLine(e);
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !c.destroyed && !pendingDestroy.Contains(c) && !pendingDestroy.Contains(go))
                        {
                            scripts.Add(mb);
                        }
                    }
                }
            }
            return scripts;
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.Send(message);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.AtEndOfFrame == endOfFrame && co.Ready)
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken)
                    {
                        mb.Send("OnDestroy");
                    }
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame advances by this fixed step of 1/30 s, so Run(1) plays 30 frames, while in
        /// Unity it follows real frame time.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1 / 30f;

        internal static float time;
    }

    public enum KeyCode
    {
        A = 97,
        K = 107,
    }

    // Fed by the host between frames: the pointer (mouse button 0 is the touch) and the keys held.
    public static class Input
    {
        internal static bool touch;
        static bool touchBefore;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button)
        {
            // Only button 0, fed from the touch flag, is ever pressed, while Unity tracks each
            // mouse button.
            return button == 0 && touch;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touch && !touchBefore;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !touch && touchBefore;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !keysBefore.Contains(key);
        }

        internal static void EndFrame()
        {
            touchBefore = touch;
            keysBefore = new HashSet<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, while Unity reports the device's resolution.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android here, so only the Android branch of a platform check is taken.
            get { return RuntimePlatform.Android; }
        }

        // The Assets folder, copied beside the program by the build.
        public static string dataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.log.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Host.log.WriteLine("Error: " + message);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Host.output.WriteLine("(vibrate)");
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly string scene;

        internal AsyncOperation(string scene)
        {
            this.scene = scene;
        }

        // Stops at 0.9 until the scene may be activated, as Unity's does.
        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes the host builds, by name.
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static AsyncOperation loading;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            loading = new AsyncOperation(sceneName);
            return loading;
        }

        // Unloads the objects not kept with DontDestroyOnLoad, then builds the scene.
        internal static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroy)
                {
                    Host.DestroyNow(go);
                }
            }
            scenes[sceneName]();
        }

        internal static void Progress()
        {
            if (loading == null)
            {
                return;
            }
            // Progress grows by deltaTime each frame, so it reaches 0.9 after about 27 frames (0.9
            // s), while Unity's follows the real loading.
            loading.progress = Math.Min(0.9f, loading.progress + Time.deltaTime);
            if (loading.progress >= 0.9f && loading.allowSceneActivation)
            {
                AsyncOperation done = loading;
                loading = null;
                LoadScene(done.scene);
                done.progress = 1;
            }
        }
    }
}
