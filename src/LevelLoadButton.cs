/*
 * Drives the main menu of a car game. The menu moves between main, car-select and map-select
 * screens, and modal windows can open over them. Start restores the saved sound, music and no-ads
 * state and prepares a random car video. Update animates the money counter, handles Escape, starts
 * the video and checks a button-sequence code. Money is kept in PlayerPrefs under "money", with
 * "cur_money" as the value last shown. Navigation and windows count toward an interstitial ad
 * after every sixth action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoadButton : MonoBehaviour
{
    /// <summary>
    /// Incremented by each navigation or window call; Update resets it and shows an interstitial
    /// once it exceeds 5, so the sixth action triggers one.
    /// </summary>
    private int AdsCounter = 0;
    [Header("Панели")]
    public GameObject Logo;
    public GameObject Tint;
    public GameObject MainMenuPanel;
    public GameObject CarSelectPanel;
    public GameObject MapSelectPanel;
    public GameObject RemoveAdsPanel;
    public GameObject AddMoneyPanel;
    public GameObject InfoPanel;

    [Header("Видео")]
    public UnityEngine.Video.VideoPlayer player;
    public UnityEngine.Video.VideoClip clip;
    public GameObject background;
    public Sprite[] sprites;

    public Button NextButton;
    public Button BuyButton;
    public Button PlayButton;
    public GameObject BackButton;
    public GameObject SocButtons;
    public GameObject DisableAdsButton;

    GameObject currentWindow = null;
    /// <summary>
    /// Screen mode to restore when the open modal window (currentWindow) is closed.
    /// </summary>
    PanelMode lastMode;
    public static PanelMode panelMode;
    public Text currentMoney;

    public GameObject musicButton;
    public GameObject soundButton;

    public Text enoughMoneyText;

    public Camera cameraS;

    private float time = 0;

    /// <summary>
    /// Sequence that grants the money bonus: sound (1), music (2), info (3), then back (0).
    /// </summary>
    private List<int> lockKey = new List<int>() { 1, 2, 3, 0 };
    private List<int> currentKey = new List<int>();
    private bool backButtonClick;

    void Start()
    {
        Debug.Log("Complete Load");
        Time.timeScale = 1.0f;

        // panelMode is static, so it is reset here each time the menu loads.
        panelMode = PanelMode.MAIN_MENU;

        PlayerPrefs.SetInt("SLOW", 1);

        DisableAdsButton.SetActive(PlayerPrefs.GetInt("NoAdsBuy", 0) == 0);

        // A stored level of -80 shows the button's base (off) image, and 0 shows its "On" child.
        // Any other value shows neither.
        musicButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == -80;
        musicButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == 0;
        soundButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == -80;
        soundButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == 0;

        // The int overload of Random.Range excludes its upper bound, so this picks car_1 to car_4.
        // The same name loads both the video clip and the fallback background sprite.
        string curCar = "car_" + Random.Range(1,5);
        clip = Resources.Load<UnityEngine.Video.VideoClip>(curCar);
        player.clip = clip;
        player.Prepare();
        background.GetComponent<Image>().sprite = Resources.Load<Sprite>(curCar);
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
    }

    IEnumerator Ads(bool cross)
    {
        yield return new WaitForSeconds(0.2f);
        AdManager.ShowInter(cross ? "MenuCross" : "Menu");
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("LoadScene");
    }

    public void MainMenu()
    {
        AdsCounter++;
        panelMode = PanelMode.MAIN_MENU;
        CarSelectPanel.SetActive(false);
        Logo.SetActive(true);
        SocButtons.SetActive(true);
        BackButton.SetActive(false);
        NextButton.gameObject.SetActive(true);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        // backButtonClick is true only while ToLastState navigates back, so going back shows no
        // interstitial.
        if (!backButtonClick) AdManager.ShowInter("MainMenu");
    }

    public void SelectCar()
    {
        AdsCounter++;
        Logo.SetActive(false);
        panelMode = PanelMode.SELECT_CAR;
        CarSelectPanel.SetActive(true);
        MapSelectPanel.SetActive(false);
        SocButtons.SetActive(false);
        BackButton.SetActive(true);
        NextButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        // The Play button is rewired on each screen: on car select it opens map select, and on map
        // select it loads the game scene.
        PlayButton.onClick.AddListener(() => SelectMap());
        if (!backButtonClick) AdManager.ShowInter("SelectCar");
    }

    public void SelectMap()
    {
        AdsCounter++;
        panelMode = PanelMode.SELECT_MAP;
        CarSelectPanel.SetActive(false);
        MapSelectPanel.SetActive(true);
        SocButtons.SetActive(false);
        BackButton.SetActive(true);
        NextButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        PlayButton.onClick.AddListener(() => { LoadScene(); });
        if (!backButtonClick) AdManager.ShowInter("SelectMap");
    }

    public void RemoveAdsWindow()
    {
        Tint.SetActive(true);
        AdsCounter++;
        // Saves the current screen so ToLastState can restore it. Opening a second window
        // overwrites lastMode with the window's own mode.
        lastMode = panelMode;
        currentWindow = RemoveAdsPanel;
        panelMode = PanelMode.REMOVE_ADS_WINDOW;
        RemoveAdsPanel.SetActive(true);
    }

    public void AddMoneyWindow()
    {
        Tint.SetActive(true);
        enoughMoneyText.gameObject.SetActive(false);
        AdsCounter++;
        lastMode = panelMode;
        currentWindow = AddMoneyPanel;
        panelMode = PanelMode.ADD_MONEY_WINDOW;
        AddMoneyPanel.SetActive(true);
    }

    public void InfoPanelShow()
    {
        currentKey.Add(3);
        Tint.SetActive(true);
        AdsCounter++;
        lastMode = panelMode;
        currentWindow = InfoPanel;
        panelMode = PanelMode.INFO_WINDOW;
        InfoPanel.SetActive(true);
    }

    public void OnPurchaseAddMoneyComplete(UnityEngine.Purchasing.Product product)
    {
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 15000);
        PlayerPrefs.Save();
        // ToLastState closes the add-money window, or, if none is open, goes back one screen.
        ToLastState();
    }

    public void OnWatchAds()
    { 
        AdManager.ShowRewarded((success) =>
        {
            if (success)
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 2000);
                PlayerPrefs.Save();
            }
            // Runs whether or not the ad finished; the reward is added only when success is true.
            ToLastState();
        }, "AddMoney");
    }

    public void OnPurchaseDisableAdsComplete(UnityEngine.Purchasing.Product product)
    {
        AdManager.BuyNoAds();

        DisableAdsButton.SetActive(false);
        ToLastState();
    }

    public void Update()
    {
        // ChangeMoney sets "cur_money" before its first yield. So after this frame the values
        // match, and only one animation starts per change.
        if(PlayerPrefs.GetInt("cur_money") != PlayerPrefs.GetInt("money"))
            StartCoroutine(ChangeMoney());

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToLastState();
        }

        time += Time.deltaTime;

        // Waits one second after load and for the clip to be prepared. Then it hides the static
        // background and plays the video.
        if (time > 1f && player.isPrepared && !player.isPlaying)
        {
            background.SetActive(false);
            player.Play();
            StartCoroutine(CheckOnEmpty());
        }

        if (AdsCounter > 5)
        {
            AdsCounter = 0;
            StartCoroutine(Ads(true));
        }

        // Only the first four entries are compared, and the list is cleared whenever it reaches
        // four. For example, sound, music, info, back gives 1,2,3,0 and adds 100000. Any other
        // four inputs are dropped, and matching starts over.
        if (currentKey.Count >= lockKey.Count)
        {
            bool match = true;
            for (int i = 0; i < lockKey.Count; i++)
            {
                if (currentKey[i] != lockKey[i]) match = false;
            }
            if (match)
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 100000);
                PlayerPrefs.Save();
                AdManager.ShowInter("CheatCode");
            }
            currentKey.RemoveRange(0, currentKey.Count);
        }
    }

    IEnumerator ChangeMoney()
    {
        float needTime = 1f;
        float curTime = 0f;

        // Animates from the last shown value to the new one over one real-time second. For
        // example, from 1000 to 3000, the label reads $2000 halfway through. The final line then
        // shows the exact amount.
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

    IEnumerator CheckOnEmpty()
    {
        // Polls every 0.1 s until the video is actually playing before sampling the screen.
        yield return new WaitForSecondsRealtime(0.5f);
        while (!player.isPlaying) yield return new WaitForSecondsRealtime(0.1f);
        // The screen can be read only once the frame is drawn.
        yield return new WaitForEndOfFrame();
        Rect rectReadPicture = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rectReadPicture, 0, 0);
        tex.Apply();

        // If the centre pixel is pure black, the video is taken as not rendering. The camera
        // cameraS is then disabled and the static background sprite is shown instead.
        if (tex.GetPixel(Screen.width/2, Screen.height / 2).Equals(Color.black)) 
        {
            cameraS.gameObject.SetActive(false);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            background.SetActive(true);
        }
        if (GameControllers.instance)
        {
            GameControllers.instance.SetIsMenu(true);
            // "Ads" counts menu visits across sessions. The "Menu" interstitial is skipped on the
            // first visit and shown on every later one.
            if (PlayerPrefs.GetInt("Ads", 0) > 0) StartCoroutine(Ads(false));
            PlayerPrefs.SetInt("Ads", PlayerPrefs.GetInt("Ads", 0) + 1);
            PlayerPrefs.Save();
        }
        yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        // The screen-capture texture is created on each run and is destroyed here.
        DestroyImmediate(tex);
    }

    public void ToLastState()
    {
        // Each back action adds 0 to the sequence code, including Escape presses from Update.
        currentKey.Add(0);
        if (currentWindow != null)
        {
            Tint.SetActive(false);
            currentWindow.SetActive(false);
            panelMode = lastMode;
            currentWindow = null; 
        }
        else
        {
            backButtonClick = true;
            // With no window open, this steps back one screen. Main menu quits the app, and the
            // window modes have no case here.
            switch (panelMode)
            {
                case PanelMode.MAIN_MENU:
                    Quit();
                    break;
                case PanelMode.SELECT_CAR:
                    MainMenu();
                    break;
                case PanelMode.SELECT_MAP:
                    SelectCar();
                    break;
            }
            backButtonClick = false;
        }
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
        currentKey.Add(1);
        // Unlike Start, these use GameControllers.instance without checking it, so they expect it
        // to exist.
        GameControllers.instance.SetSoundLevel(soundButton);
    }

    public void MusicControl()
    {
        currentKey.Add(2);
        GameControllers.instance.SetMusicLevel(musicButton);
    }
}
