/*
 * Gives a pickup a random whole value from 1 to 8 and shows it on its first child's text. Each
 * frame it removes itself once it falls more than 10 units below the camera. While the
 * SpaceshipMain found at Start has its magnet flag set, it pulls the pickup toward that object's
 * first child spaceship. Touching a planet destroys the pickup, and touching another ExtraPart
 * trigger destroys the other one.
 */
using UnityEngine;
using TMPro;

public class ExtraPart : MonoBehaviour
{
    public int extra;
    private Camera cam;
    private SpaceshipMain main;
    private float playerDist;
    // Use this for initialization
    void Start()
    {
        cam = Camera.main;
        extra = Random.Range(1, 9);
        transform.GetChild(0).GetComponent<TextMeshPro>().text = extra.ToString();
        main = GameObject.FindObjectOfType<SpaceshipMain>();
    }
    private void Update()
    {
        // With no child spaceships left, the pickup neither moves nor cleans itself up.
        if (main.childSpaceships.Count==0)
            return;
        // Only y is compared, so this is the vertical gap to the first child spaceship.
        playerDist = Vector2.Distance(new Vector2(0, transform.position.y), new Vector2(0, main.childSpaceships[0].transform.position.y));
        if (cam.transform.position.y> transform.position.y)
        {
            // With the camera at y 20 and the pickup at 9, 9 - 20 = -11, which is below -10, so
            // the pickup is destroyed.
            if (transform.position.y - cam.transform.position.y < -10)
                Destroy(gameObject);
        }
        if (main.magnet)
        {
            if (playerDist < 4)
            {
                transform.position = Vector2.MoveTowards(transform.position, main.childSpaceships[0].transform.position,5*Time.deltaTime);
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D trig)
    {
        if (trig.gameObject.tag == "ExtraPart")
        {
            Destroy(trig.gameObject);
        }
        else if (trig.gameObject.name.StartsWith("planet"))
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name.StartsWith("planet"))
        {
            Destroy(gameObject);
        }
    }
}
