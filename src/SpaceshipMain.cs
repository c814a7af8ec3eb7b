/*
 * Owns the ship chain and the state of one run. Entry 0 of childSpaceships is the lead and the
 * rest trail it. SpaceshipChild calls SpawnSpaceship on pickups and RemoveSpaceship on each planet
 * hit; removal takes entry 1 and re-links the targets, and removing the final ship sets dead and
 * starts the game-over coroutine. The button handlers spend magnet, shield and explode counts
 * stored in PlayerPrefs, and Start sets camera bounds, audio muting and ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using GoogleMobileAds.Api;

public class SpaceshipMain : MonoBehaviour
{
    /// <summary>
    /// SpaceshipChild compares itself against entries 0 and 1, so list order decides which segment
    /// leads and which one follows at the larger gap.
    /// </summary>
    public List<GameObject> childSpaceships;
    public int spaceshipCount;
    public int score;

    public GameObject spaceshipPrefab;

    public float minYDistance;
    public float speed;

    public GameObject gameUI, gameoverUI;

    /// <summary>
    /// Half-width and half-height of the orthographic view in world units, used by SpaceshipChild
    /// to clamp positions.
    /// </summary>
    public Vector2 cameraBounds;

    public bool magnet;
    public bool shield;
    /// <summary>
    /// Fraction of magnet time left, running from 1 to 0 and shown through shieldImg's fill.
    /// </summary>
    private float magnetTime;

    public bool dead;

    public GameObject backgroundMusicPrefab;

    public Image shieldImg;
    public Text[] extrasText;

    public AudioClip destroyClip;
    public AudioClip magnetClip;
    public AudioClip shieldClip;

    private TextMeshPro spaceshipText;

    //Reklamlar için
    private InterstitialAd interstitial;
    private BannerView bannerView;

    //Sadece score text için
    public Text scoreText;

    // Start is called before the first frame update
    void Start()
    {
        spaceshipText = childSpaceships[0].transform.GetChild(0).GetComponent<TextMeshPro>();
        magnetTime = 1;
        // Example: orthographicSize 5 on a 1080x1920 screen gives x = 5 * 1080 / 1920 = 2.8125.
        cameraBounds = new Vector2(Camera.main.orthographicSize * Screen.width / Screen.height, Camera.main.orthographicSize);
        spaceshipCount = childSpaceships.Count;
        spaceshipText.text = spaceshipCount.ToString();
        Camera.main.GetComponent<SpawnPlanets>().spaceShip = transform.GetChild(0).gameObject;
        RefreshExtraTexts();
        score = 0;
        dead = false;
        gameUI.SetActive(true);
        gameoverUI.SetActive(false);

        // Looked up by name so a single music object survives scene reloads; a new one is renamed
        // to match and kept with DontDestroyOnLoad.
        GameObject backgroundMusic = GameObject.Find("BackgroundMusic");

        if (backgroundMusic == null)
        {
            backgroundMusic = Instantiate(backgroundMusicPrefab, Vector2.zero, Quaternion.identity);
            backgroundMusic.name = "BackgroundMusic";
            DontDestroyOnLoad(backgroundMusic);
        }

        // A stored sound value of 0, also returned when the key is unset, means unmuted.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            GetComponent<AudioSource>().mute = false;
            Camera.main.GetComponent<AudioSource>().mute = false;
            backgroundMusic.GetComponent<AudioSource>().mute = false;
        }
        else
        {
            GetComponent<AudioSource>().mute = true;
            Camera.main.GetComponent<AudioSource>().mute = true;
            backgroundMusic.GetComponent<AudioSource>().mute = true;
        }

        // Ads load only with network access and when noads is still 0; the purchase handler sets
        // it to 1.
        if (Application.internetReachability != NetworkReachability.NotReachable && PlayerPrefs.GetInt("noads") == 0)
        {
            bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
            interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
            AdRequest interRequest = new AdRequest.Builder().Build();
            interstitial.LoadAd(interRequest);
        }
    }

    public void RefreshExtraTexts()
    {
        // Slots go magnet, explode, shield in that order, so the UI array must be arranged the
        // same way.
        extrasText[0].text = "" + PlayerPrefs.GetInt("magnet");
        extrasText[1].text = "" + PlayerPrefs.GetInt("explode");
        extrasText[2].text = "" + PlayerPrefs.GetInt("shield");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }

        // Drains 0.1 per second, so a full magnet lasts about 10 seconds; then collisions between
        // layers 9 and 10 resume and the timer resets for the next use.
        if (magnet)
        {
            if (magnetTime > 0)
            {
                magnetTime -= 0.1f * Time.deltaTime;
                shieldImg.fillAmount = magnetTime;
            }
            else
            {
                magnetTime = 1;
                magnet = false;
                Physics2D.IgnoreLayerCollision(9, 10, false);
                shieldImg.fillAmount = 1;
            }

        }

    }

    /// <summary>
    /// Each new ship spawns minYDistance below the current last entry, so they stack: last at y 2
    /// with minYDistance 0.5 and size 3 gives 1.5, 1.0 and 0.5. Score and money rise by size.
    /// </summary>
    public void SpawnSpaceship(int size)
    {
        for (int i = 0; i < size; i++)
        {
            GameObject child = Instantiate(spaceshipPrefab,
                new Vector2(childSpaceships[childSpaceships.Count - 1].transform.position.x,
            childSpaceships[childSpaceships.Count - 1].transform.position.y - minYDistance),
            childSpaceships[childSpaceships.Count - 1].transform.rotation);
            child.name = "Spaceship";
            child.transform.parent = transform;
            childSpaceships.Add(child);
        }

        spaceshipCount = childSpaceships.Count;
        spaceshipText.text = spaceshipCount.ToString();

        score += size;

        scoreText.text = "" + score;
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + size);
        PlayerPrefs.Save();

        //En yüksek score alma olayı
        if (score > PlayerPrefs.GetInt("hScore"))
        {
            PlayerPrefs.SetInt("hScore", score);
            PlayerPrefs.Save();
        }


    }

    /// <summary>
    /// Always removes entry 1, the segment right behind the lead, so entry 0 stays in place. With
    /// only the lead left, it instead hides the lead, clears targetObj so RemoveChild stops, and
    /// empties the list.
    /// </summary>
    public void RemoveSpaceship()
    {
        if (childSpaceships.Count > 1)
        {
            Destroy(childSpaceships[1]);
            childSpaceships.Remove(childSpaceships[1]);

            foreach (GameObject g in childSpaceships)
            {
                g.GetComponent<SpaceshipChild>().SetTargetShip();

            }

            spaceshipCount = childSpaceships.Count;
            spaceshipText.text = spaceshipCount.ToString();

        }
        else
        {
            dead = true;
            GetComponent<AudioSource>().PlayOneShot(destroyClip);
            // Child 0 of this transform is the lead ship, the same object handed to SpawnPlanets
            // in Start.
            transform.GetChild(0).GetComponent<CapsuleCollider2D>().enabled = false;
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
            transform.GetChild(0).GetComponent<SpaceshipChild>().targetObj = null;
            transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            childSpaceships.Clear();
            spaceshipText.text = "";
            StartCoroutine(ShowGameOverUI());

        }
    }

    /// <summary>
    /// The one-second wait lets the explosion particles play before the lead is destroyed and the
    /// UI switches; children 3 and 4 of gameoverUI must hold the score texts.
    /// </summary>
    IEnumerator ShowGameOverUI()
    {
        yield return new WaitForSeconds(1);

        Destroy(transform.GetChild(0).gameObject);
        gameUI.SetActive(false);
        gameoverUI.SetActive(true);

        gameoverUI.transform.GetChild(3).GetComponent<Text>().text = "HIGH SCORE" + "\n" + PlayerPrefs.GetInt("hScore");
        gameoverUI.transform.GetChild(4).GetComponent<Text>().text = "SCORE" + "\n" + score;


        if(PlayerPrefs.GetInt("hScore")>=score)
        Social.ReportScore(PlayerPrefs.GetInt("hScore"), "YOUR_LEADERBOARD_ID", (bool success) => {
            if (success)
            {
                // Yaptığı puan rekor denedir.
                Debug.Log("Update Score Success");
            }
            else
            {
                // Rekorun altında kalmıştır.
                Debug.Log("Update Score Fail");
            }
        });

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The interstitial is null when Start skipped ad loading.
            if (interstitial != null && interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
    }

    public void MagnetBtn()
    {
        // Needs no magnet already running and a stored count above zero; it spends one and ignores
        // collisions between layers 9 and 10 until Update's timer runs out.
        if (!magnet && PlayerPrefs.GetInt("magnet") > 0)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(magnetClip);
            PlayerPrefs.SetInt("magnet", PlayerPrefs.GetInt("magnet") - 1);
            PlayerPrefs.Save();
            magnet = true;
            Physics2D.IgnoreLayerCollision(9, 10, true);
            RefreshExtraTexts();
        }
    }

    public void ShieldBtn()
    {
        if (!shield && !dead && PlayerPrefs.GetInt("shield") > 0)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(shieldClip);
            PlayerPrefs.SetInt("shield", PlayerPrefs.GetInt("shield") - 1);
            PlayerPrefs.Save();
            shield = true;
            // The shield stays on until SpaceshipChild uses it up on a planet contact.
            childSpaceships[0].transform.GetChild(2).gameObject.SetActive(true);
            RefreshExtraTexts();
        }
    }

    public void ExplodeBtn()
    {
        if (!dead && PlayerPrefs.GetInt("explode") > 0)
        {
            PlayerPrefs.SetInt("explode", PlayerPrefs.GetInt("explode") - 1);
            PlayerPrefs.Save();
            foreach (Planet planet in FindObjectsOfType<Planet>())
            {
                // Both x values are set to 0, so only vertical distance counts: any planet within
                // 6 units above or below the lead explodes, whatever its x.
                float distance = Vector2.Distance(new Vector2(0, planet.transform.position.y),
                                             new Vector2(0, childSpaceships[0].transform.position.y));

                if (distance < 6)
                {
                    planet.Explode();
                }
            }
            RefreshExtraTexts();
        }
    }

    public void RestartBtn()
    {
        SceneManager.LoadScene("Game");
    }
    public void MenuBtn()
    {
        SceneManager.LoadScene("Menu");
    }
    void OnDestroy()
    {
        // The banner outlives the scene, so the game destroys its own when it goes.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

}
