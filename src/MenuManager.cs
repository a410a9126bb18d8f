/*
 * Drives the main menu, where a static GameState moves from the main menu to car selection, then
 * map selection, then the loading scene. Popups for removing ads, adding money and info are
 * layered on top, and ToLastState closes them. Start picks one of four background videos at random
 * and shows the matching still image until playback begins, then checks the screen centre to fall
 * back to that image if the video renders black. Each screen requests an interstitial at most once
 * while this menu is loaded, never when reached by going back. Money is shown and animated through
 * the money and cur_money keys, as in the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Purchasing;

public class MenuManager : MonoBehaviour
{
    [Header("Панели")]
    public GameObject Logo;
    public GameObject Tint;
    public GameObject MainMenuPanel;
    public GameObject CarSelectPanel;
    public GameObject MapSelectPanel, RemoveAdsPanel, AddMoneyPanel, InfoPanel;

    [Header("Видео")]
    public VideoPlayer player;
    public GameObject background;
    public Sprite[] sprites;
    public Button NextButton, BuyButton, PlayButton;
    public GameObject BackButton, SocButtons;
    public GameObject DisableAdsButton;

    /// <summary>
    /// Popup currently open; while it is set, ToLastState closes it and restores lastMode instead
    /// of navigating.
    /// </summary>
    private GameObject currentWindow;

    private GameState lastMode;

    public static GameState GameState;

    public Text currentMoney;

    public GameObject musicButton;

    public GameObject soundButton;

    public Text enoughMoneyText;

    public Camera cameraS;

    void Start()
    {
        Debug.Log("Complete Load");
        Time.timeScale = 1;
        GameState = GameState.MAIN_MENU;
        // Resets the slow setting to 1 each time the menu opens.
        PlayerPrefs.SetInt("SLOW", 1);
        DisableAdsButton.SetActive(PlayerPrefs.GetInt("NoAdsBuy", 0) == 0);
        // Same icon rule as the game scene: -80 shows the button image, 0 shows the On child, and
        // any other value hides both.
        musicButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == -80;
        musicButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == 0;
        soundButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == -80;
        soundButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == 0;
        // Integer Random.Range excludes the upper bound, so this picks car_1 to car_4. The same
        // name loads the still image from Resources, shown until playback starts.
        string videoName = "car_" + Random.Range(1, 5);
        player.url = Application.streamingAssetsPath + "/Video/" + videoName + ".webm";
        player.Prepare();
        StartCoroutine(LoadVideo());
        background.GetComponent<Image>().sprite = Resources.Load<Sprite>(videoName);
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
    }

    private float time;

    public void LoadScene()
    {
        SceneManager.LoadScene("LoadScene");
    }

    public void MainMenu()
    {
        GameState = GameState.MAIN_MENU;
        CarSelectPanel.SetActive(false);
        Logo.SetActive(true);
        SocButtons.SetActive(true);
        BackButton.SetActive(false);
        NextButton.gameObject.SetActive(true);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        // backButtonClick is true only while ToLastState navigates, so going back never requests
        // an ad. adsShowed limits each screen to one request, delayed by 1 second.
        if(!backButtonClick && !adsShowed[GameState])
        {
            adsShowed[GameState] = true;
            StartCoroutine(AdManager.ShowInter("MainMenu", 1f));
        }
    }

    public void SelectCar()
    {
        Logo.SetActive(false);
        GameState = GameState.SELECT_CAR;
        CarSelectPanel.SetActive(true);
        MapSelectPanel.SetActive(false);
        SocButtons.SetActive(false);
        BackButton.SetActive(true);
        NextButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        // A successful car choice moves straight on to map selection.
        PlayButton.onClick.AddListener(() => {
            if (CarSelectPanel.GetComponent<Carousel>().Select())
            {
                SelectMap();
            }
        });
        if (!backButtonClick && !adsShowed[GameState])
        {
            adsShowed[GameState] = true;
            StartCoroutine(AdManager.ShowInter("SelectCar", 1f));
        }
    }

    public void SelectMap()
    {
        GameState = GameState.SELECT_MAP;
        CarSelectPanel.SetActive(false);
        MapSelectPanel.SetActive(true);
        SocButtons.SetActive(false);
        BackButton.SetActive(true);
        NextButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        // A successful map choice opens the loading scene.
        PlayButton.onClick.AddListener(() => {
            if (MapSelectPanel.GetComponent<Carousel>().Select())
            {
                LoadScene();
            }
        });
        if (!backButtonClick && !adsShowed[GameState])
        {
            adsShowed[GameState] = true;
            StartCoroutine(AdManager.ShowInter("SelectMap", 1f));
        }
    }

    public void RemoveAdsWindow()
    {
        Tint.SetActive(true);
        lastMode = GameState;
        currentWindow = RemoveAdsPanel;
        GameState = GameState.REMOVE_ADS_WINDOW;
        RemoveAdsPanel.SetActive(true);
    }

    public void AddMoneyWindow()
    {
        Tint.SetActive(true);
        enoughMoneyText.gameObject.SetActive(false);
        lastMode = GameState;
        currentWindow = AddMoneyPanel;
        GameState = GameState.ADD_MONEY_WINDOW;
        AddMoneyPanel.SetActive(true);
    }

    /// <summary>
    /// Besides opening the info popup, this appends 3 to the key sequence checked in Update.
    /// </summary>
    public void InfoPanelShow()
    {
        currentKey.Add(3);
        Tint.SetActive(true);
        lastMode = GameState;
        currentWindow = InfoPanel;
        GameState = GameState.INFO_WINDOW;
        InfoPanel.SetActive(true);
    }

    public void OnPurchaseAddMoneyComplete(Product product)
    {
        Analytics.CustomEvent("add_money_donate");
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 15000);
        PlayerPrefs.Save();
        StartCoroutine(ChangeMoney());
        ToLastState();
    }

    public void OnWatchAds()
    {
        AdManager.ShowRewarded((bool success) => {
            if(success)
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 1500);
                PlayerPrefs.Save();
                StartCoroutine(ChangeMoney());
                ToLastState();
            }
        }, "AddMoneyInGame");    
    }

    /// <summary>
    /// Unlike the game-scene version, this does not start the money animation.
    /// </summary>
    public void OnPurchaseDisableAdsComplete(Product product)
    {
        AdManager.BuyNoAds();
        DisableAdsButton.SetActive(false);
        ToLastState();
    }

    /// <summary>
    /// Sequence that Update compares currentKey against. Entries come from SoundControl (1),
    /// MusicControl (2), InfoPanelShow (3) and ToLastState (0).
    /// </summary>
    private List<int> lockKey = new List<int>
    {
        1, 2, 3, 0
    };

    private List<int> currentKey = new List<int>();

    /// <summary>
    /// One flag per state so each screen requests its interstitial only once per MenuManager
    /// lifetime; only MAIN_MENU, SELECT_CAR and SELECT_MAP are ever set to true.
    /// </summary>
    Dictionary<GameState, bool> adsShowed = new Dictionary<GameState, bool>
    {
        { GameState.MAIN_MENU, false },
        { GameState.PAUSE, false },
        { GameState.GAMEPLAY, false },
        { GameState.REMOVE_ADS_WINDOW, false },
        { GameState.ADD_MONEY_WINDOW, false },
        { GameState.SELECT_CAR, false },
        { GameState.SELECT_MAP, false },
        { GameState.INFO_WINDOW, false }
    };

    public void Update()
    {
        // Starts the label animation whenever the stored and shown totals differ; ChangeMoney
        // updates cur_money first, so one change starts it once.
        if(PlayerPrefs.GetInt("cur_money") != PlayerPrefs.GetInt("money"))
        {
            StartCoroutine(ChangeMoney());
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            ToLastState();
        }
        //Чит выдача денег
        if(currentKey.Count >= lockKey.Count)
        {
            bool match = true;
            for(int i = 0; i < lockKey.Count; i++)
            {
                if (currentKey[i] != lockKey[i])
                    match = false;
            }
            if(match)
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 100000);
                PlayerPrefs.Save();
                StartCoroutine(ChangeMoney());
                AdManager.ShowInter("CheatCode");
            }
            currentKey.RemoveRange(0, currentKey.Count);
        }
    }

    /// <summary>
    /// Same count-up as the game scene, but for the single menu label: one second of unscaled time,
    /// then the exact total.
    /// </summary>
    IEnumerator ChangeMoney()
    {
        float needTime = 1;
        float curTime = 0;
        int curMoney = PlayerPrefs.GetInt("cur_money", 0);
        PlayerPrefs.SetInt("cur_money", PlayerPrefs.GetInt("money"));
        while (curTime < needTime)
        {
            currentMoney.text = "$" + Mathf.Floor(Mathf.Lerp(curMoney, PlayerPrefs.GetInt("money"), curTime / needTime));
            curTime += Time.unscaledDeltaTime;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
    }

    /// <summary>
    /// Waits 0.2 s, then polls each frame until the player is prepared. It plays the video, starts
    /// the black-screen check and hides the still image once playback has begun.
    /// </summary>
    IEnumerator LoadVideo()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        while (!player.isPrepared)
        {
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
        player.Play();
        StartCoroutine(CheckOnEmpty());
        while (!player.isPlaying)
        {
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
        background.SetActive(false);
    }

    private bool backButtonClick;

    /// <summary>
    /// After playback starts, copies the whole screen into a temporary texture and tests only the
    /// centre pixel; exact black there turns off cameraS and brings the still image back. Either
    /// way, it then tells GameControllers the menu is active and frees the texture a frame later.
    /// </summary>
    IEnumerator CheckOnEmpty()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        while (!player.isPlaying)
        {
            yield return new WaitForSecondsRealtime(0.1f);
        }
        // The screen can be read only once the frame is drawn.
        yield return new WaitForEndOfFrame();
        Rect rectReadPicture = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rectReadPicture, 0, 0);
        tex.Apply();
        if (tex.GetPixel(Screen.width / 2, Screen.height / 2).Equals(Color.black))
        {
            cameraS.gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            background.SetActive(true);
        }
        if (GameControllers.instance)
        {
            GameControllers.instance.SetIsMenu(true);
        }
        yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        DestroyImmediate(tex);
    }

    /// <summary>
    /// Always appends 0 to the key sequence. An open popup is closed and its saved state restored.
    /// Otherwise back goes from map selection to car selection, from car selection to the main
    /// menu, and from the main menu to quitting.
    /// </summary>
    public void ToLastState()
    {
        currentKey.Add(0);
        if (currentWindow != null)
        {
            Tint.SetActive(false);
            currentWindow.SetActive(false);
            GameState = lastMode;
            currentWindow = null;
            return;
        }
        // Raised only around the switch so the screens it opens skip their interstitials.
        backButtonClick = true;
        switch (GameState)
        {
            case GameState.MAIN_MENU:
                Quit();
                break;
            case GameState.SELECT_CAR:
                MainMenu();
                break;
            case GameState.SELECT_MAP:
                SelectCar();
                break;
        }
        backButtonClick = false;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void SoundControl()
    {
        // Appends 1 to the key sequence before changing the sound level.
        currentKey.Add(1);
        GameControllers.instance.SetSoundLevel(soundButton);
    }

    public void MusicControl()
    {
        // Appends 2 to the key sequence before changing the music level.
        currentKey.Add(2);
        GameControllers.instance.SetMusicLevel(musicButton);
    }

    public void SetQuality(Slider slider)
    {
        // The slider value is truncated to a quality level index, so 2.7 becomes 2.
        QualitySettings.SetQualityLevel((int)slider.value);
    }
}
