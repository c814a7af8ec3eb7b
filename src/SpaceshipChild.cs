/*
 * Drives one segment of a ship chain parented under a SpaceshipMain. The segment that is entry 0
 * of main's childSpaceships is the steered lead: it climbs at the shared speed, gets sideways
 * force from horizontal mouse drags, and on touching a planet runs a coroutine that takes one
 * planet health point and one trailing ship on each tick. Every other segment eases toward the
 * ship ahead of it, which SetTargetShip picks and main refreshes after each removal. Trigger
 * pickups grow the chain or add to stored power-up counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceshipChild : MonoBehaviour
{
    SpaceshipMain main;
    public bool move;
    public bool collide;
    public Transform targetShip;
    public GameObject targetObj;
    public GameObject gameUI, gameoverUI;
    public float speed;
    public float rotationSpeed;
    public float startYPos;
    public float time;
    int siblingIndex;
    Vector2 newPos;

    Vector2 mousePreviousPos, mouseCurrentPos;

    Rigidbody2D rb;
    GameObject colTarget;
    RaycastHit2D hit2D;

    private ParticleSystem pSystem;

    // Start is called before the first frame update
    void Start()
    {
        // Needs the parent to carry SpaceshipMain; speed is copied once, so later changes to
        // main.speed are not picked up.
        main = transform.parent.GetComponent<SpaceshipMain>();
        speed = main.speed;
        siblingIndex = transform.GetSiblingIndex();
        startYPos = transform.position.y;
        // Trail segments destroy their first three children, which the lead keeps and uses by
        // index (1 for particles, 2 for the shield), so the prefab's child order must match.
        if (main.childSpaceships[0] == gameObject)
        {
            rb = GetComponent<Rigidbody2D>();
            move = true;
            pSystem = transform.GetChild(1).GetComponent<ParticleSystem>();
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("spaceship" + PlayerPrefs.GetInt("currentSpaceship") + "Body");
        }
        else
        {
            move = false;
            Destroy(transform.GetChild(0).gameObject); //cızgı
            Destroy(transform.GetChild(1).gameObject); //prtclsyst
            Destroy(transform.GetChild(2).gameObject); //kalkan
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("spaceship" + PlayerPrefs.GetInt("currentSpaceship") + "Part");
            transform.localScale = new Vector2(0.5f, 0.5f);
        }
        SetTargetShip();
    }

    /// <summary>
    /// Targets the list entry just before this one; siblingIndex is captured in Start, and the lead
    /// at sibling 0 keeps no target.
    /// </summary>
    public void SetTargetShip()
    {
        int index = main.childSpaceships.IndexOf(gameObject);
        if (siblingIndex > 0)
        {
            targetShip = main.childSpaceships[(index - 1)].transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (main.dead)
            return;

        if (move) //ÖRÜM BUDAKLARI
        {
            transform.Translate(Vector2.up * speed * Time.smoothDeltaTime);

            if (Input.GetMouseButtonDown(0))
            {
                mousePreviousPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                mouseCurrentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Example: previous x 1.0 and current x 1.4 give xAxis 0.4 and xSign -1, so the
                // force is rotationSpeed * 0.4 to the right, following the drag; resetting the
                // previous position each frame makes the force track per-frame movement.
                float xAxis = Mathf.Abs(mousePreviousPos.x - mouseCurrentPos.x);
                float xSign = Mathf.Sign(mousePreviousPos.x - mouseCurrentPos.x);

                rb.AddForce(Vector2.right * rotationSpeed * xAxis * -xSign);
                mousePreviousPos = mouseCurrentPos;
            }
        }
        else //BUDAKLAR
        {
            newPos = targetShip.position;
            // Moves 20% of the remaining gap each frame, so the follow rate is per frame rather
            // than per second.
            transform.position = new Vector2(Mathf.Lerp(transform.position.x, newPos.x, .2f), Mathf.Lerp(transform.position.y, newPos.y, 0.2f));

        }
    }

    /// <summary>
    /// Runs after every Update, so the clamps here act on positions already moved this frame,
    /// keeping the ship 0.5 units inside the camera's side edges.
    /// </summary>
    void LateUpdate()
    {
        if (main.dead)
            return;


        if (move) //ÖRÜM BUDAKLARI
        {
            //direk hareket ettiriyorduk fakat ekranın kenarlarından çıkmak istiyor diye
            transform.position = new Vector2(Mathf.Clamp(transform.position.x, -(main.cameraBounds.x - 0.5f), main.cameraBounds.x - 0.5f), transform.position.y);
        }
        else //BUDAKLAR
        {
            if (main.childSpaceships[1] == gameObject) // 0 örüm, 1. en yakın (0.75), diğerleri yakın (0.5)
            {
                // The lower bound equals the value, so only the upper bound works: the segment
                // cannot come closer than 0.75 below its target; a target at 5 pushes a segment at
                // 4.6 down to 4.25.
                transform.position = new Vector2(Mathf.Clamp(transform.position.x, -(main.cameraBounds.x - 0.5f), main.cameraBounds.x - 0.5f), Mathf.Clamp(transform.position.y, transform.position.y, targetShip.position.y - 0.75f));
            }
            else
            {
                transform.position = new Vector2(Mathf.Clamp(transform.position.x, -(main.cameraBounds.x - 0.5f), main.cameraBounds.x - 0.5f), Mathf.Clamp(transform.position.y, transform.position.y, targetShip.position.y - 0.5f));
            }

        }

    }


    void OnCollisionStay2D(Collision2D col)
    {
        if (!main.dead && move)
        {
            // An active shield is used up on the first planet contact, destroying that planet
            // instead of starting the damage loop.
            if (main.shield && col.collider.name.StartsWith("planet"))
            {
                main.shield = false;
                transform.GetChild(2).gameObject.SetActive(false);
                col.gameObject.GetComponent<Planet>().Explode();
            }
            else
            {
                // The collide flag lets only one RemoveChild chain run while contact persists.
                if (!collide)
                {
                    if (col.collider.name.StartsWith("planet"))
                    {
                        collide = true;
                        pSystem.transform.position = col.contacts[0].point;
                        targetObj = col.gameObject;
                        StartCoroutine(RemoveChild());
                    }
                }
            }
        }

    }

    /// <summary>
    /// Leaving contact stops the damage loop and hides the particles.
    /// </summary>
    void OnCollisionExit2D(Collision2D col)
    {
        if (move || main.dead)
        {
            pSystem.gameObject.SetActive(false);
            collide = false;
            StopAllCoroutines();
        }
    }



    /// <summary>
    /// Every 0.07 seconds removes one planet health point and one trailing ship, restarting itself
    /// while health remains and exploding the planet once it reaches zero.
    /// </summary>
    IEnumerator RemoveChild()
    {
        if (!pSystem.playOnAwake)
        {
            pSystem.playOnAwake = true;
        }
        pSystem.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.07f);

        if (targetObj != null)
        {
            targetObj.GetComponent<Planet>().health--;
            targetObj.GetComponent<Planet>().RefreshHealth();
            main.RemoveSpaceship();

            // When the last ship is removed, RemoveSpaceship clears targetObj, so this second
            // check ends the chain once the player dies.
            if (targetObj != null)
            {
                if (targetObj.GetComponent<Planet>().health > 0)
                {
                    StartCoroutine(RemoveChild());
                }
                else
                {
                    pSystem.gameObject.SetActive(false);
                    targetObj.GetComponent<Planet>().Explode();
                    collide = false;
                }

            }
        }
        else
        {
            pSystem.gameObject.SetActive(false);
            collide = false;
        }

    }

    /// <summary>
    /// An ExtraPart grows the chain by its extra count, while named pickups add one to the matching
    /// stored count and refresh the counters.
    /// </summary>
    void OnTriggerEnter2D(Collider2D trig)
    {
        if (trig.tag == "ExtraPart" && !main.dead)
        {
            main.SpawnSpaceship(trig.GetComponent<ExtraPart>().extra);
            Destroy(trig.gameObject);
        }

        if (trig.gameObject.name == "magnet")
        {
            Destroy(trig.gameObject);
            PlayerPrefs.SetInt("magnet", PlayerPrefs.GetInt("magnet") + 1);
            PlayerPrefs.Save();
            main.RefreshExtraTexts();
        }
        else if (trig.gameObject.name == "shield")
        {
            Destroy(trig.gameObject);
            PlayerPrefs.SetInt("shield", PlayerPrefs.GetInt("shield") + 1);
            PlayerPrefs.Save();
            main.RefreshExtraTexts();
        }
        else if (trig.gameObject.name == "explode")
        {
            Destroy(trig.gameObject);
            PlayerPrefs.SetInt("explode", PlayerPrefs.GetInt("explode") + 1);
            PlayerPrefs.Save();
            main.RefreshExtraTexts();
        }
    }

}
