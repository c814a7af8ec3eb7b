/*
 * Creates NumberOfNPC yellow "@" labels of size 96, all at the origin, in Start. It uses a
 * TextMesh Pro component when SpawnType is 0 and a legacy TextMesh for any other value.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
        }


        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0) // TextMesh Pro
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else // TextMesh
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // This branch needs TheFont assigned. The renderer's material is set to the
                    // font's material as well as the font itself, so the text draws from that
                    // font's texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
