// Stand-in for the Unity engine: its object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform), written from how src/ calls it so that the scripts run without Unity. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string mName;
        public virtual string name { get { return mName; } set { mName = value; } }

        public static Object Instantiate(Object original)
        {
            GameObject copy = Host.copy((GameObject)original);
            Host.wake(copy);
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Host.copy((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.wake(copy);
            return copy;
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Host.sDestroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        private bool mActive = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        /// <summary>A new object stands at the root of the scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.sRoots.Add(this);
        }

        public bool activeSelf { get { return mActive; } }

        internal bool activeInHierarchy
        {
            get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            mActive = value;
            if (value)
            {
                Host.wake(this);
            }
        }

        public T GetComponent<T>() where T : class
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.mGameObject = this;
            mComponents.Add(component);
            return component;
        }

        /// <summary>The first active object in the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            return Host.scene().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public string tag { get { return mGameObject.tag; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return mGameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;

        /// <summary>Runs the body to its first yield now; the rest as the frames reach each wait.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.step(this, routine);
        }

        /// <summary>Calls the named method of this script after that many seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(invokeLater(methodName, time));
        }

        private IEnumerator invokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.call(this, methodName);
        }
    }

    /// <summary>
    /// Holds the world position; children move with their parent. Rotation is the object's own.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 mPosition;
        private Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return mPosition; }
            set { move(value - mPosition); }
        }

        private void move(Vector3 delta)
        {
            mPosition = mPosition + delta;
            foreach (Transform child in mChildren)
            {
                child.move(delta);
            }
        }

        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>Setting the parent keeps the world position; null puts the object at the scene's root.</summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent != null)
                    mParent.mChildren.Remove(this);
                else
                    Host.sRoots.Remove(gameObject);
                mParent = value;
                if (value != null)
                    value.mChildren.Add(this);
                else
                    Host.sRoots.Add(gameObject);
            }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToList().GetEnumerator();
        }
    }

    /// <summary>Only the size that the scripts read.</summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}
