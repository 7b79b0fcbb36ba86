// Stand-in for the Unity engine: the host's part that the Unity player does around the scripts (the scene, frames,
// coroutines, triggers, input, registered prefabs). For play/ and the tests only; src/ never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double when;
            public int frame;
        }

        private const float sFrameLength = 1 / 30f;
        internal static List<GameObject> sRoots = new List<GameObject>();
        internal static Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
        internal static List<GameObject> sDestroyed = new List<GameObject>();
        private static List<Routine> sRoutines = new List<Routine>();
        private static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();
        /// <summary>The clips played, by name, since the host last emptied the list.</summary>
        public static List<string> sPlayed = new List<string>();
        private static double sClock;
        private static int sFrame;

        /// <summary>Every object in the scene, active or not, parents before children.</summary>
        internal static IEnumerable<GameObject> scene()
        {
            return sRoots.ToList().SelectMany(tree);
        }

        private static IEnumerable<GameObject> tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.mChildren.ToList().SelectMany(child => tree(child.gameObject)));
        }

        /// <summary>The components of type T on the active objects among these.</summary>
        private static List<T> active<T>(IEnumerable<GameObject> objects)
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.mComponents.OfType<T>()).ToList();
        }

        internal static List<Collider> colliders()
        {
            return active<Collider>(scene());
        }

        /// <summary>Calls the script's method of that name, private or not, if it has one.</summary>
        internal static void call(MonoBehaviour target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Awakes the scripts not yet awake on the active part of the object's hierarchy.</summary>
        internal static void wake(GameObject go)
        {
            foreach (MonoBehaviour script in active<MonoBehaviour>(tree(go)))
            {
                if (!script.mAwoken)
                {
                    script.mAwoken = true;
                    call(script, "Awake");
                }
            }
        }

        /// <summary>
        /// Copies the hierarchy with its components' fields; references that lead inside the original lead to their
        /// counterparts in the copy.
        /// </summary>
        internal static GameObject copy(GameObject original)
        {
            Dictionary<object, object> counterparts = new Dictionary<object, object>();
            GameObject root = copyTree(original, counterparts);
            foreach (Component component in counterparts.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value != null && counterparts.TryGetValue(value, out object counterpart))
                        {
                            field.SetValue(component, counterpart);
                        }
                        else if (value is IList list && field.FieldType.IsGenericType)
                        {
                            IList items = (IList)Activator.CreateInstance(field.FieldType);
                            foreach (object item in list)
                                items.Add(item != null && counterparts.TryGetValue(item, out object other) ? other : item);
                            field.SetValue(component, items);
                        }
                    }
                }
            }
            return root;
        }

        private static GameObject copyTree(GameObject original, Dictionary<object, object> counterparts)
        {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            go.transform.position = original.transform.position;
            go.transform.rotation = original.transform.rotation;
            go.transform.localScale = original.transform.localScale;
            counterparts[original] = go;
            counterparts[original.transform] = go.transform;
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Component component in original.mComponents.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and arrays stay shared with the original (only generic lists are rebuilt below);
                // Unity's Instantiate copies serialized fields only and gives the copy its own
                // arrays.
                Component twin = (Component)clone.Invoke(component, null);
                twin.mGameObject = go;
                if (twin is MonoBehaviour script)
                    script.mAwoken = script.mStarted = false;
                go.mComponents.Add(twin);
                counterparts[component] = twin;
            }
            foreach (Transform child in original.transform.mChildren)
            {
                copyTree(child.gameObject, counterparts).transform.parent = go.transform;
            }
            if (!original.activeSelf)
                go.SetActive(false);
            return go;
        }

        internal static void step(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                // Any yielded value other than WaitForSeconds, a nested IEnumerator included,
                // waits exactly one frame here; Unity waits for a yielded coroutine to finish.
                WaitForSeconds wait = body.Current as WaitForSeconds;
                sRoutines.Add(new Routine { owner = owner, body = body, when = sClock + (wait == null ? 0 : wait.seconds), frame = sFrame });
            }
        }

        /// <summary>
        /// One frame: awake, start, update, the coroutines and invokes that are due, trigger enters, then the
        /// objects destroyed during the frame go.
        /// </summary>
        public static void frame(float seconds)
        {
            sFrame++;
            Time.deltaTime = seconds * Time.timeScale;
            sClock += Time.deltaTime;
            foreach (GameObject root in sRoots.ToList())
            {
                wake(root);
            }
            foreach (MonoBehaviour script in active<MonoBehaviour>(scene()).Where(b => b.enabled && !b.mStarted))
            {
                script.mStarted = true;
                call(script, "Start");
            }
            foreach (MonoBehaviour script in active<MonoBehaviour>(scene()).Where(b => b.enabled && b.mStarted))
            {
                if (script.gameObject.activeInHierarchy)
                    call(script, "Update");
            }
            foreach (Routine routine in sRoutines.Where(r => r.when <= sClock && r.frame < sFrame).OrderBy(r => r.when).ToList())
            {
                sRoutines.Remove(routine);
                if (routine.owner.gameObject.activeInHierarchy)
                    step(routine.owner, routine.body);
            }
            triggers();
            // Destroyed objects are only unlinked: no OnDestroy or OnDisable is called and
            // coroutines they own stay queued, whereas Unity calls OnDestroy and stops the
            // object's coroutines.
            foreach (GameObject go in sDestroyed)
            {
                if (go.transform.parent != null)
                    go.transform.parent.mChildren.Remove(go.transform);
                sRoots.Remove(go);
            }
            sDestroyed.Clear();
        }

        /// <summary>Calls OnTriggerEnter on both objects of each pair of active colliders that began to overlap.</summary>
        private static void triggers()
        {
            List<Collider> all = colliders();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Overlap is a plain distance test against the summed radii, with no Rigidbody
                    // or isTrigger check and no OnTriggerStay or OnTriggerExit; Unity sends
                    // trigger messages only when a trigger collider and a Rigidbody take part.
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    {
                        touching.Add((a, b));
                        touching.Add((b, a));
                        if (!sTouching.Contains((a, b)))
                        {
                            enter(a, b);
                            enter(b, a);
                        }
                    }
                }
            }
            sTouching = touching;
        }

        private static void enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour script in self.gameObject.mComponents.OfType<MonoBehaviour>().ToList())
            {
                if (self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
                    call(script, "OnTriggerEnter", other);
            }
        }

        /// <summary>Runs that many seconds in frames of 1/30 s.</summary>
        public static void run(float seconds)
        {
            // Frames are a fixed 1/30 s, unlike Unity's variable frame time: run(14) gives 420
            // frames and run(2.2f) gives 66.
            for (int i = 0; i < Math.Round(seconds / sFrameLength); i++)
                frame(sFrameLength);
        }

        /// <summary>Presses the mouse at a screen point for one frame; it stays held until release.</summary>
        public static void press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.sDown = Input.sHeld = true;
            frame(sFrameLength);
            Input.sDown = false;
        }

        public static void move(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            frame(sFrameLength);
        }

        public static void release()
        {
            Input.sHeld = false;
            Input.sUp = true;
            frame(sFrameLength);
            Input.sUp = false;
        }

        public static void key(KeyCode key)
        {
            Input.sKey = key;
            frame(sFrameLength);
            Input.sKey = null;
        }

        public static void scroll(float value)
        {
            Input.sScroll = value;
            frame(sFrameLength);
            Input.sScroll = 0;
        }

        public static void touches(params Touch[] touches)
        {
            Input.sTouches = touches;
        }

        /// <summary>Registers a prefab under a Resources path; it leaves the scene.</summary>
        public static void register(string path, GameObject prefab)
        {
            sRoots.Remove(prefab);
            sPrefabs[path] = prefab;
        }

        /// <summary>
        /// Clears the scene, prefabs, clock and input. The player runs as on an en-US device, where the
        /// scripts' currency format shows "$".
        /// </summary>
        public static void clear()
        {
            sRoots.Clear();
            sPrefabs.Clear();
            sDestroyed.Clear();
            sRoutines.Clear();
            sTouching.Clear();
            sPlayed.Clear();
            sClock = 0;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Input.sDown = Input.sHeld = Input.sUp = false;
            Input.sKey = null;
            Input.sScroll = 0;
            Input.sTouches = new Touch[0];
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
        }
    }
}
