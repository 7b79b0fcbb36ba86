// Stand-in for Unity's UI, event-system and image-effect packages: only what src/ reads and sets. Not Unity's code.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Placeholder: LevelImport's using needs the namespace only.</summary>
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : Behaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : Behaviour
    {
    }
}
