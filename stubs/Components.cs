// Stand-in for the Unity engine's rendering, sound, text and UI components (UnityEngine,
// UnityEngine.UI). Nothing is drawn or played: the start's "show" prints what they hold and a
// played sound prints its clip's name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Debug.Log("Sound " + clip.name);
            }
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) => Debug.Log(name + " plays " + stateName);
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Defaults to false and is only stored, while Unity's defaults to true and starts the
        /// system by itself.
        /// </summary>
        public bool playOnAwake;

        public void Play() => Debug.Log(name + " bursts");
    }

    public enum TextAnchor { MiddleCenter }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color32 color;
        public string text;
    }

    public struct RaycastHit2D { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}
