/*
 * Runs the menu scene. Start seeds PlayerPrefs on first run, shows money and high score, keeps a
 * single background-music object alive across scenes, requests ads when the network is reachable,
 * and signs in to Play Games. The GameObjects in screens are shown one at a time through
 * OpenScreen, and screen 0 is where most buttons return. The spaceship picker moves spaceshipIndex
 * over the children of spaceshipsParent. Ownership of a ship is kept in PlayerPrefs under
 * "spaceship" plus its index, and its price is in spaceshipMoneys at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class Menu : MonoBehaviour
{
    public GameObject[] screens;
    public GameObject spaceshipsParent;
    public GameObject buyBtn, selectBtn;
    public GameObject backgroundMusicPrefab;
    public int[] spaceshipMoneys;
    public Text moneyText, hScoreText;
    public Image soundOnOffImage;
    public Sprite soundOn, soundOff;
    private int spaceshipIndex;
    private RewardBasedVideoAd rewardBasedVideo;
    private BannerView bannerView;
    // Use this for initialization
    void Start()
    {
        // GetInt returns 0 for a missing key, so this runs while "firstTime" is unset: it owns
        // ship 0 and gives one of each power-up.
        if (PlayerPrefs.GetInt("firstTime") == 0)
        {
            PlayerPrefs.SetInt("spaceship0", 1);

            PlayerPrefs.SetInt("magnet", 1);
            PlayerPrefs.SetInt("explode", 1);
            PlayerPrefs.SetInt("shield", 1);
            PlayerPrefs.SetInt("firstTime", 1);
            PlayerPrefs.Save();
        }
        moneyText.text = "" + PlayerPrefs.GetInt("money");
        hScoreText.text = "HIGH SCORE " + PlayerPrefs.GetInt("hScore");
        OpenScreen(0);
        // Looking the object up by name stops a second copy from being made when the menu loads
        // again; the new copy is renamed to match.
        GameObject backgroundMusic = GameObject.Find("BackgroundMusic");
        if (backgroundMusic == null)
        {
            backgroundMusic = Instantiate(backgroundMusicPrefab, Vector2.zero, Quaternion.identity);
            backgroundMusic.name = "BackgroundMusic";
            DontDestroyOnLoad(backgroundMusic);
        }
        // A "sound" value of 0 means unmuted, and since a missing key reads as 0, sound starts on.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            backgroundMusic.GetComponent<AudioSource>().mute = false;
            soundOnOffImage.sprite = soundOn;
        }
        else
        {
            backgroundMusic.GetComponent<AudioSource>().mute = true;
            soundOnOffImage.sprite = soundOff;
        }
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The banner and this rewarded request happen only while "noads" is 0.
            if (PlayerPrefs.GetInt("noads") == 0)
            {
                bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", GoogleMobileAds.Api.AdSize.Banner, AdPosition.Bottom);
                AdRequest request = new AdRequest.Builder()
                    .Build();
                bannerView.LoadAd(request);
                rewardBasedVideo = RewardBasedVideoAd.Instance;
                AdRequest videoRequest = new AdRequest.Builder()
                    .AddKeyword("Game")
                    .TagForChildDirectedTreatment(false)
                    .Build();
                // Removing before adding keeps one handler per event of this menu on the shared
                // instance; OnDestroy removes them when the menu goes.
                rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
                rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
                rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
                rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
                rewardBasedVideo.LoadAd(videoRequest, "YOUR_REWARDED_AD_UNIT_ID");
            }
        }
        // This block runs whatever "noads" holds, so a rewarded video is requested even with ads
        // turned off. When "noads" is 0, this LoadAd follows the one above.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            AdRequest videoRequest = new AdRequest.Builder()
                .AddKeyword("game")
                .TagForChildDirectedTreatment(false)
                .Build();
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedVideo.LoadAd(videoRequest, "YOUR_REWARDED_AD_UNIT_ID");
        }

        // Activate makes Play Games the active Social platform, and ShowLeaderBoard's cast depends
        // on it; the sign-in result is only logged.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Sucess");
            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is also the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Flips the "sound" value, then applies it to every AudioSource in the scene, including the
    /// persistent music. The loop reads the value just written.
    /// </summary>
    public void SoundOnOffBtn()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            PlayerPrefs.Save();
            soundOnOffImage.sprite = soundOff;

        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.Save();
            soundOnOffImage.sprite = soundOn;

        }
        foreach (AudioSource item in GameObject.FindObjectsOfType<AudioSource>())
        {
            if (PlayerPrefs.GetInt("sound") == 0)
            {
                item.mute = false;
            }
            else
            {
                item.mute = true;
            }
        }
    }
    /// <summary>
    /// An id outside the array's range hides every screen.
    /// </summary>
    public void OpenScreen(int id)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (i == id)
            {
                screens[i].SetActive(true);
            }
            else
            {
                screens[i].SetActive(false);
            }

        }
    }
    public void PlayBtn()
    {
        SceneManager.LoadScene("Game");
    }
    public void SpaceshipsBtn()
    {
        OpenScreen(1);
        CheckSpaceships();
    }
    public void SpaceshipsLeftBtn()
    {
        // The index stops at 0 and does not wrap.
        if (spaceshipIndex > 0)
        {
            spaceshipIndex--;
            CheckSpaceships();
        }
    }
    public void SpaceshipsRightBtn()
    {
        // The index stops at the last child of spaceshipsParent.
        if (spaceshipIndex < spaceshipsParent.transform.childCount - 1)
        {
            spaceshipIndex++;
            CheckSpaceships();
        }
    }
    /// <summary>
    /// Shows only the ship at spaceshipIndex and picks the buy or select button for it. The price
    /// label reads spaceshipMoneys at the same index, so that array needs an entry for each child.
    /// </summary>
    private void CheckSpaceships()
    {
        for (int i = 0; i < spaceshipsParent.transform.childCount; i++)
        {
            if (i == spaceshipIndex)
            {
                spaceshipsParent.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                spaceshipsParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (PlayerPrefs.GetInt("spaceship" + spaceshipIndex) == 1)
        {
            buyBtn.SetActive(false);
            selectBtn.SetActive(true);
        }
        else
        {
            buyBtn.SetActive(true);
            buyBtn.transform.GetChild(0).GetComponent<Text>().text = "BUY " + spaceshipMoneys[spaceshipIndex];
            selectBtn.SetActive(false);
        }
    }
    public void BuyBtn()
    {
        // With 500 money and a price of 300, money becomes 200, the ship is marked owned, and
        // CheckSpaceships switches to the select button. With too little money, nothing changes.
        if (PlayerPrefs.GetInt("money") >= spaceshipMoneys[spaceshipIndex])
        {
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - spaceshipMoneys[spaceshipIndex]);
            PlayerPrefs.SetInt("spaceship" + spaceshipIndex, 1);
            PlayerPrefs.Save();
            CheckSpaceships();
            moneyText.text = "" + PlayerPrefs.GetInt("money");
        }
    }
    public void SelectBtn()
    {
        // Ownership is not checked here; the select button is only shown for owned ships.
        PlayerPrefs.SetInt("currentSpaceship", spaceshipIndex);
        PlayerPrefs.Save();
        OpenScreen(0);
    }

    public void ShopBtn()
    {
        OpenScreen(2);
    }
    public void RateBtn()
    {
        // Opens the store page for this app's bundle identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier); 
    }
    public void ShopBackBtn()
    {
        OpenScreen(0);
    }
    public void ClearAds()
    {
        // bannerView is set only when Start requested a banner.
        bannerView.Destroy();
    }
    public void WatchVideoBtn()
    {
        // rewardBasedVideo is only set when the network was reachable at Start; without it the
        // button does nothing.
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// Random.Range with ints excludes 3, so each of magnet, shield and explode has a one-in-three
    /// chance. The chosen power-up gains 3, for example magnet 1 becomes 4, and screen 3 shows the
    /// message on the text under its first child's first child.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        int rand = Random.Range(0, 3);
        OpenScreen(3);
        if (rand==0)
        {
            PlayerPrefs.SetInt("magnet", PlayerPrefs.GetInt("magnet") + 3);
            PlayerPrefs.Save();
            screens[3].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "YOU EARNED 3 MAGNET \nOKEY";
        }
        else if(rand == 1)
        {
            PlayerPrefs.SetInt("shield", PlayerPrefs.GetInt("shield") + 3);
            PlayerPrefs.Save();
            screens[3].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "YOU EARNED 3 SHIELD \nOKEY";
        }
        else if (rand == 2)
        {
            PlayerPrefs.SetInt("explode", PlayerPrefs.GetInt("explode") + 3);
            PlayerPrefs.Save();
            screens[3].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "YOU EARNED 3 BOMB \nOKEY";
        }
    }
    public void CloseGift()
    {
        // Leaves the reward screen for screen 0.
        OpenScreen(0);
    }
    public void ShowLeaderBoard()
    {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
    /// <summary>
    /// Requests the next video once one closes, so the button can work again. Only the reward
    /// handler is added again here; the close handler added in Start stays registered.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest videoRequest = new AdRequest.Builder()
            .AddKeyword("game")
            .TagForChildDirectedTreatment(false)
            .Build();
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.LoadAd(videoRequest, "YOUR_REWARDED_AD_UNIT_ID");
    }
    void OnDestroy()
    {
        // The ad instance is shared, so a menu that goes leaves it.
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= HandleRewardBasedVideoClosed;
        // The banner outlives the scene, so a menu that goes destroys its own, unless ClearAds
        // already did.
        if (bannerView != null && PlayerPrefs.GetInt("noads") == 0)
        {
            bannerView.Destroy();
        }
    }
}
