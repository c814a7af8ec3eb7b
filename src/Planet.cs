/*
 * A planet obstacle whose health is drawn on its first child's text. That text is written only in
 * RefreshHealth, so a change to health shows only after RefreshHealth is called. Start mutes its
 * AudioSource from the "sound" value, with 0 meaning on. Update removes the planet once it is more
 * than 10 units below the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Planet : MonoBehaviour
{
    public int health;
    private Camera cam;
    private List<Transform> bars;
    public GameObject particleObj;
    public AudioClip destroyClip;
    // Use this for initialization
    void Start()
    {
        cam = Camera.main;
        RefreshHealth();
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            GetComponent<AudioSource>().mute = false;
        }
        else
        {
            GetComponent<AudioSource>().mute = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (cam.transform.position.y > transform.position.y)
        {
            if (transform.position.y - cam.transform.position.y < -10)
                Destroy(gameObject);
        }
    }
    public void Explode()
    {
        // The collider and label go first, so the dying planet neither collides nor shows health
        // during its animation.
        GetComponent<BoxCollider2D>().enabled = false;
        transform.GetChild(0).GetComponent<TextMeshPro>().enabled = false;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("spaceshipDestroy");
        GetComponent<AudioSource>().PlayOneShot(destroyClip);
        // The one-second delay lets the animation and sound play before the object is removed.
        Destroy(gameObject, 1f);
    }
    public void RefreshHealth()
    {
        transform.GetChild(0).GetComponent<TextMeshPro>().text = health.ToString();
    }

    private void OnTriggerEnter2D(Collider2D trig)
    {
        // Pickups that overlap a planet are removed, whether they are ExtraParts or objects named
        // magnet, shield or explode.
        if (trig.gameObject.tag == "ExtraPart" || trig.gameObject.name == "magnet" || trig.gameObject.name == "shield" || trig.gameObject.name == "explode")
        {
            Destroy(trig.gameObject);
        }
    }
}
