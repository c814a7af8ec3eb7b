// Stand-in for the TextMesh Pro package's text component (TMPro): it holds what it would show.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Behaviour
    {
        public string text;
        public TextAlignmentOptions alignment;
        public float fontSize;
        public Color32 color;
    }
}
