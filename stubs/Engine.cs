// Stand-in for the Unity engine: time, screen, input, camera, physics, saved settings, resources and the plain
// components that src/ reads, written from how src/ calls them. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The length of the current frame times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int width, height;
        public static float dpi;
    }

    public static class QualitySettings
    {
        internal static int sLevel;

        public static void SetQualityLevel(int index)
        {
            sLevel = index;
        }
    }

    public static class LayerMask
    {
        private static readonly string[] sLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "TowerBase" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(sLayers, layerName);
        }
    }

    /// <summary>Fed by the host one frame at a time (Host.press, move, release, key, scroll, touches).</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool sDown, sHeld, sUp;
        internal static KeyCode? sKey;
        internal static float sScroll;
        internal static Touch[] sTouches = new Touch[0];

        /// <summary>
        /// Only button 0 is ever reported here, so buttons 1 and 2 always read false, unlike Unity,
        /// which reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
        public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
        /// <summary>
        /// Only one key can read as pressed in a frame here, whereas Unity can report several keys
        /// going down in the same frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return sKey == key; }
        /// <summary>
        /// Any axis other than the scroll wheel gives 0 here, so Horizontal and Vertical never
        /// move, unlike Unity, where they follow their keys.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? sScroll : 0; }
        public static int touchCount { get { return sTouches.Length; } }
        public static Touch GetTouch(int index) { return sTouches[index]; }
    }

    /// <summary>A perspective camera looking along its transform's rotation, over Screen.width x Screen.height.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The vertical field of view, in degrees.</summary>
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                return Host.scene().Where(go => go.activeInHierarchy && go.tag == "MainCamera")
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
            }
        }

        private float tanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
        private float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 view = new Vector3((position.x / Screen.width * 2 - 1) * tanHalf * aspect,
                (position.y / Screen.height * 2 - 1) * tanHalf, 1);
            return new Ray(transform.position, transform.rotation * view);
        }

        /// <summary>Screen x and y in pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector3 view = new Quaternion(-q.x, -q.y, -q.z, q.w) * (position - transform.position);
            return new Vector3((view.x / (view.z * tanHalf * aspect) + 1) / 2 * Screen.width,
                (view.y / (view.z * tanHalf) + 1) / 2 * Screen.height, view.z);
        }
    }

    /// <summary>A sphere around its transform's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>Each active collider that the ray meets, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
        {
            Vector3 d = direction.normalized;
            List<(float, Collider)> hits = new List<(float, Collider)>();
            foreach (Collider collider in Host.colliders())
            {
                Vector3 m = collider.transform.position - origin;
                float along = m.x * d.x + m.y * d.y + m.z * d.z;
                float apart = (m - d * along).magnitude;
                if (apart <= collider.radius && along + collider.radius >= 0)
                    hits.Add((along, collider));
            }
            // This stub sorts the hits nearest first, while Unity does not promise any order for
            // RaycastAll.
            return hits.OrderBy(hit => hit.Item1).Select(hit => new RaycastHit { collider = hit.Item2 }).ToArray();
        }
    }

    /// <summary>Kept as "key=value" lines in PlayerPrefs.txt in the current folder.</summary>
    public static class PlayerPrefs
    {
        private const string sFile = "PlayerPrefs.txt";
        private static Dictionary<string, string> sValues;

        private static Dictionary<string, string> values()
        {
            if (sValues == null)
            {
                sValues = new Dictionary<string, string>();
                if (File.Exists(sFile))
                {
                    foreach (string line in File.ReadAllLines(sFile).Where(line => line.Contains('=')))
                    {
                        sValues[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                    }
                }
            }
            return sValues;
        }

        private static string get(string key, string none)
        {
            return values().TryGetValue(key, out string value) ? value : none;
        }

        private static void set(string key, string value)
        {
            values()[key] = value;
            // Every set rewrites the whole file at once here, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            File.WriteAllLines(sFile, sValues.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static int GetInt(string key) { return int.Parse(get(key, "0"), CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return float.Parse(get(key, "0"), CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return get(key, ""); }
        public static void SetInt(string key, int value) { set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { set(key, value); }

        public static void DeleteAll()
        {
            sValues = new Dictionary<string, string>();
            File.Delete(sFile);
        }
    }

    public static class Resources
    {
        /// <summary>A prefab registered under the path, else the text file Resources/path.* beside the program.</summary>
        public static Object Load(string path)
        {
            if (Host.sPrefabs.TryGetValue(path, out GameObject prefab))
                return prefab;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>No sound device here: a one-shot is only noted by the clip's name in Host.sPlayed.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Host.sPlayed.Add(clip.name);
        }
    }

    /// <summary>No animation here: states and parameters are accepted and not played.</summary>
    public class Animator : Behaviour
    {
        public void SetInteger(string name, int value)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    public class Animation : Behaviour
    {
    }

    public class MeshRenderer : Behaviour
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
