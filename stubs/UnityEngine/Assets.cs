// Stand-in for Unity's assets and media: Resources (plain prefab files), audio, animation, particles, camera,
// WWW, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object[]> loaded = new Dictionary<string, Object[]>();

        // Everything in a folder under Assets/Resources: prefabs (*.prefab) as GameObjects, other files as AudioClips.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object[] assets))
            {
                string folder = Path.Combine(Application.dataPath, "Resources", path);
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
                if (typeof(T) == typeof(GameObject))
                {
                    assets = files.Where(f => f.EndsWith(".prefab")).Select(f => (Object)Prefab(XElement.Load(f), null)).ToArray();
                }
                else
                {
                    // Every file not taken as a prefab becomes an empty AudioClip named after the
                    // file, whatever its type, so LoadAll<AudioClip> also returns prefab files as
                    // clips; Unity returns only real audio assets.
                    assets = files.Select(f => (Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
                }
                loaded[key] = assets;
            }
            return assets.OfType<T>().ToArray();
        }

        // <GameObject name position rotation scale active> holding child GameObjects and components, whose
        // attributes set the component's fields.
        static GameObject Prefab(XElement e, Transform parent)
        {
            GameObject go = new GameObject((string)e.Attribute("name"), true);
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector((string)e.Attribute("position") ?? "0 0 0");
            go.transform.localEulerAngles = Vector((string)e.Attribute("rotation") ?? "0 0 0");
            go.transform.localScale = Vector((string)e.Attribute("scale") ?? "1 1 1");
            if ((string)e.Attribute("active") == "false")
            {
                go.SetActive(false);
            }
            foreach (XElement child in e.Elements())
            {
                if (child.Name.LocalName == "GameObject")
                {
                    Prefab(child, go.transform);
                    continue;
                }
                Component c = (Component)Activator.CreateInstance(ComponentType(child.Name.LocalName));
                c.gameObject = go;
                go.components.Add(c);
                foreach (XAttribute a in child.Attributes())
                {
                    FieldInfo f = c.GetType().GetField(a.Name.LocalName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    f.SetValue(c, f.FieldType == typeof(Vector3) ? Vector(a.Value) : Convert.ChangeType(a.Value, f.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return go;
        }

        // Engine components and the game's own scripts, from the assemblies loaded beside this one.
        static Type ComponentType(string name)
        {
            foreach (Assembly assembly in AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly).Assemblies)
            {
                Type t = assembly.GetTypes().FirstOrDefault(type => type.Name == name && typeof(Component).IsAssignableFrom(type));
                if (t != null)
                {
                    return t;
                }
            }
            throw new ArgumentException("No component type " + name);
        }

        static Vector3 Vector(string text)
        {
            float[] v = text.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
    }

    public class AudioClip : Object
    {
    }

    // Plays by telling the host what sounds.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1;

        public void Play()
        {
            Host.output.WriteLine("(sound) " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            Host.output.WriteLine("(sound stops) " + clip.name);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // Each state lasts one second at speed 1.
    public class Animator : Component
    {
        public float speed = 1;
        internal string state = "";
        float startTime;
        float startNormalized;

        /// <summary>
        /// layer is ignored here, while Unity plays the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            startTime = Time.time;
            startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = startNormalized + (Time.time - startTime) * speed };
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop;
        internal bool isPlaying;

        /// <summary>
        /// Only sets the flag; nothing is simulated or emitted, unlike Unity.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }

    // Reads a local file, the way the game reads StreamingAssets.
    public class WWW : YieldInstruction
    {
        public WWW(string url)
        {
            // The file is read at once and a missing one throws here, while Unity's WWW loads in
            // the background and reports failure through its error field.
            text = File.ReadAllText(url.StartsWith("file://") ? url.Substring(7) : url);
            isDone = true;
        }

        public string text { get; }

        public bool isDone { get; }
    }

    // Kept in a JSON file between runs; the host sets its path.
    public static class PlayerPrefs
    {
        internal static string path = "playerprefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each change is written to the file at once, while Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    // Public fields to and from JSON, as Unity's JsonUtility.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties and skips private fields, while Unity's
        /// JsonUtility skips properties and includes private fields marked SerializeField.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
