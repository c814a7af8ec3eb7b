/*
 * Scrolls the material's main texture vertically while the game runs, pausing once the player dies
 * or the lead ship touches a planet, and puts back the starting offset when disabled.
 */
using UnityEngine;

public class ScrollBackground : MonoBehaviour
{
    public float scrollSpeed;
    Vector2 savedOffset;
    private MeshRenderer mRenderer;
    SpaceshipChild targetShip;
    private SpaceshipMain spaceshipMain;

    // Start is called before the first frame update
    void Start()
    {
        mRenderer = GetComponent<MeshRenderer>();
        // Kept so OnDisable can restore it, because the offset is written to the shared material
        // and that change reaches every renderer using it.
        savedOffset = mRenderer.sharedMaterial.GetTextureOffset("_MainTex");
        targetShip = Camera.main.GetComponent<CameraFollow>().target.GetComponent<SpaceshipChild>();
        spaceshipMain = FindObjectOfType<SpaceshipMain>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!spaceshipMain.dead && !targetShip.collide)
        {
            if (targetShip != null)
            {
                // Example: Time.time 7.3 with scrollSpeed 0.2 gives 1.46, which wraps to 0.46.
                float y = Mathf.Repeat(Time.time * scrollSpeed, 1); //0 ile 1 arasında olmasını sağlıyoruz.
                Vector2 offset = new Vector2(savedOffset.x, y);
                mRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

            }
        }

    }
    void OnDisable()
    {
        mRenderer.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
