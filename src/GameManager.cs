/*
 * Runs the in-game HUD and menus for a driving level. A static GameState switches between
 * gameplay, pause, car selection, map selection and two popup windows, and LateUpdate freezes time
 * whenever that state is not GAMEPLAY. Money lives in PlayerPrefs under "money", while "cur_money"
 * records the total last shown; whenever the two differ, a one-second coroutine counts the labels
 * up to the new total. LateUpdate also drains and refills the nitro gauge and derives a gear and
 * speed readout from the scene's VehicleController. Scene changes go through LoadScene, which may
 * request an interstitial after enough counted loads before opening the loading scene.
 */
using EVP;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject Tint;
    public GameObject TintSmall;

    /// <summary>
    /// Indexed by the stored SLOW value 0, 1 and 2; CheckOnSlow shows only the entry matching that
    /// value, and Start swaps the sprites of the first two when the language is Russian.
    /// </summary>
    public GameObject[] buttons_Slow;

    /// <summary>
    /// Popup opened by RemoveAdsWindow or AddMoneyWindow. While it is set, ToLastState closes it
    /// instead of changing screens, and lastMode holds the state to restore.
    /// </summary>
    private GameObject currentWindow;

    private GameState lastMode;

    /// <summary>
    /// Static, so it can be read without a reference to this component; LateUpdate forces
    /// Time.timeScale to 0 on every frame that it is not GAMEPLAY.
    /// </summary>
    public static GameState GameState;

    public Text currentMoney;

    public GameObject musicButton;

    public GameObject soundButton;

    public AudioMixerGroup audios;

    public Text currentMoneyInGame;

    [Header("Панели")]
    public GameObject PausePanel;
    public GameObject GamePanel;
    public GameObject CarSelectPanel;
    public GameObject MapSelectPanel;
    public GameObject RemoveAdsPanel;
    public GameObject AddMoneyPanel;

    public GameObject DonateBlockButton;
    public Button ResumeButton, RestartButton, BuyButton, PlayButton;
    public GameObject DisableAdsButton;

    public GameObject GameOnPauseText, BackButton;
    public GameObject ChangeCarsButton;
    public GameObject ChangeMapsButton;

    /// <summary>
    /// True only while Pause calls RestartScene, so the respawn it triggers is told that the car
    /// changed.
    /// </summary>
    private bool changeCar;

    /// <summary>
    /// Car index read from the CARS key at Start and again whenever Pause detects a change; Pause
    /// compares the stored value against it to notice a new selection.
    /// </summary>
    private int lastCarIndex;

    public Text plusMoneyText, enoughMoneyText;
    public Text SpeedText;
    /// <summary>
    /// Whether turbo is on; only PressTurbo toggles it, and it is copied to DamageManager1.turbo.
    /// </summary>
    private bool nitroPressed;
    private float lastNitroTime;
    public Image nitroCircle;
    public Image nitroValue;
    void Start()
    {
        // Gravity is set per level: the Crash_level_4 scene uses -7 on Y, and every other scene
        // uses -9.81.
        Physics.gravity = new Vector3(0, GameControllers.NextScene == "Crash_level_4" ? -7 : -9.81f, 0);
        GameState = GameState.GAMEPLAY;
        // Every level starts on slow setting 1, whatever value was stored before.
        PlayerPrefs.SetInt("SLOW", 1);
        DisableAdsButton.SetActive(PlayerPrefs.GetInt("NoAdsBuy", 0) == 0);
        // The stored music value picks the icon: -80 enables the button's own image, 0 enables its
        // On child, and any other value leaves both hidden. The sound button below works the same
        // way.
        musicButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == -80;
        musicButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == 0;
        soundButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == -80;
        soundButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == 0;
        // Wires the back button to LoadMainMenu for now; Pause later strips these listeners.
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.GetComponent<Button>().onClick.AddListener(LoadMainMenu);
        lastCarIndex = PlayerPrefs.GetInt("CARS");
        currentMoneyInGame.text = "$" + PlayerPrefs.GetInt("money");
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
        // Routes every audio source in the scene through the mixer group, except a source on the
        // object named GameControllers.
        foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
		{
			if (audioSource.gameObject.name != "GameControllers")
			{
				audioSource.outputAudioMixerGroup = audios;
			}
		}
        // Syncs the three slow buttons with the value just written.
        CheckOnSlow();
        if (GameControllers.instance)
        {
            GameControllers.instance.SetIsMenu(false);
            if (GameControllers.instance.currentLanguage == "Russian")
            {
                buttons_Slow[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("on");
                buttons_Slow[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("off");
            }
        }
    }

    public void SoundControl()
    {
        GameControllers.instance.SetSoundLevel(soundButton);
    }

    public void MusicControl()
    {
        GameControllers.instance.SetMusicLevel(musicButton);
    }

    public void LoadMainMenu()
    {
        GameControllers.NextScene = "start";
        LoadScene();
    }

    public void SLOWSET1()
    {
        PlayerPrefs.SetInt("SLOW", 0);
        CheckOnSlow();
    }

    public void SLOWSET2()
    {
        PlayerPrefs.SetInt("SLOW", 1);
        CheckOnSlow();
    }

    public void SLOWSET3()
    {
        PlayerPrefs.SetInt("SLOW", 2);
        CheckOnSlow();
    }

    /// <summary>
    /// Each button is active only when SLOW equals its index, so a stored value outside 0 to 2
    /// hides all three.
    /// </summary>
    private void CheckOnSlow()
    {
        if (PlayerPrefs.GetInt("SLOW") == 0)
        {
            buttons_Slow[0].SetActive(true);
        }
        else
        {
            buttons_Slow[0].SetActive(false);
        }
        if (PlayerPrefs.GetInt("SLOW") == 1)
        {
            buttons_Slow[1].SetActive(true);
        }
        else
        {
            buttons_Slow[1].SetActive(false);
        }
        if (PlayerPrefs.GetInt("SLOW") == 2)
        {
            buttons_Slow[2].SetActive(true);
        }
        else
        {
            buttons_Slow[2].SetActive(false);
        }
    }

    public void Update()
    {
        // T cycles the slow setting 0 to 1 to 2 and back to 0; a stored value outside that range
        // is left unchanged.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (PlayerPrefs.GetInt("SLOW") == 0)
            {
                SLOWSET2();
            }
            else if (PlayerPrefs.GetInt("SLOW") == 1)
            {
                SLOWSET3();
            }
            else if (PlayerPrefs.GetInt("SLOW") == 2)
            {
                SLOWSET1();
            }
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            // R respawns in place with the car-change flag off, the same as a car-only restart.
            GameObject.FindObjectOfType<respawn>().Respawn(false);
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            ToLastState();
        }
    }

    /// <summary>
    /// Counts both money labels from the previously shown total to the current one over one second
    /// of real time, so the animation still runs while timeScale is 0. It writes cur_money first,
    /// which stops LateUpdate from starting another run on the next frame. Example: shown 1000 and
    /// money now 2500 gives $1750 at the halfway point.
    /// </summary>
    IEnumerator ChangeMoney()
    {
        float needTime = 1;
        float curTime = 0;
        int curMoney = PlayerPrefs.GetInt("cur_money", 0);
        PlayerPrefs.SetInt("cur_money", PlayerPrefs.GetInt("money"));
        while (curTime < needTime)
        {
            currentMoneyInGame.text = "$" + Mathf.Floor(Mathf.Lerp(curMoney, PlayerPrefs.GetInt("money"), curTime / needTime));
            currentMoney.text = "$" + Mathf.Floor(Mathf.Lerp(curMoney, PlayerPrefs.GetInt("money"), curTime / needTime));
            curTime += Time.unscaledDeltaTime;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        // The loop ends before Lerp reaches t = 1, so the exact total is set here.
        currentMoneyInGame.text = "$" + PlayerPrefs.GetInt("money");
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
    }

    private void LateUpdate()
    {
        // Reapplied every frame so time stays frozen while paused or in a menu; only Gameplay sets
        // it back to 1.
        if (GameState != GameState.GAMEPLAY)
        {
            Time.timeScale = 0;
        }
        if (PlayerPrefs.GetInt("cur_money") != PlayerPrefs.GetInt("money"))
        {
            StartCoroutine(ChangeMoney());
        }
        // Fractional earnings pile up in add_money and are paid out only once they exceed 8,
        // truncated. For example, 12.7 credits $12 and resets the key to 0; the changed money then
        // starts the label animation on the next frame.
        if (PlayerPrefs.GetFloat("add_money", 0) > 8)
        {
            plusMoneyText.text = "+$" + (int)PlayerPrefs.GetFloat("add_money", 0);
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + (int)PlayerPrefs.GetFloat("add_money"));
            PlayerPrefs.SetFloat("add_money", 0);
            plusMoneyText.GetComponent<Animator>().Play("add_money");
        }
        // Refill runs at a third of the drain rate, so an empty tank of 2 takes 6 seconds to
        // refill and a full tank lasts 2 seconds. Both use scaled time, so the gauge freezes while
        // paused. When the tank runs dry, PressTurbo switches turbo off.
        if (!nitroPressed && curNitroTime < maxNitroTime)
        {
            curNitroTime += Time.deltaTime / 3f;
        }
        else if (nitroPressed)
        {
            if (curNitroTime > 0)
            {
                curNitroTime -= Time.deltaTime;
            }
            else
            {
                PressTurbo();
            }
        }
        // The fill shows the spent share: a full tank of 2 gives 0, and 0.5 left gives 0.75.
        nitroCircle.fillAmount = (maxNitroTime - curNitroTime) / maxNitroTime;
        nitroValue.fillAmount = (maxNitroTime - curNitroTime) / maxNitroTime;
        if (FindObjectOfType<VehicleController>())
        {
            float speed = FindObjectOfType<VehicleController>().speed;
            // Below -2 is reverse (-1) and -2 to 2 is neutral (-2). Above that, each band of 20
            // adds a gear, up to 6 from 100 on; for example, 45 gives gear 3.
            gear = speed < -2 ? -1 : speed >= -2 && speed <= 2 ? -2 : speed < 20 ? 1 : speed < 40 ? 2 : speed < 60 ? 3 : speed < 80 ? 4 : speed < 100 ? 5 : 6;
            // Neutral always shows 0. Otherwise the absolute value of the floored speed is shown,
            // so -5.5 in reverse floors to -6 and shows 6.
            SpeedText.text = Mathf.Abs(Mathf.FloorToInt(gear == -2 ? 0 : speed)).ToString();
            TurnText.text = gear == -1 ? "R" : gear == -2 ? "N" : gear.ToString();
        }
    }

    /// <summary>
    /// Nitro tank in seconds of boost; it starts full, so turbo can be engaged at once.
    /// </summary>
    private float curNitroTime = 2;
    private float maxNitroTime = 2;

    private int gear = 1;
    public Text TurnText;
    /// <summary>
    /// Freezes time and shows the pause panel. If the stored car index changed since the last
    /// check, it counts one step toward an interstitial and respawns with changeCar set, so a car
    /// picked in the selection screen takes effect on return.
    /// </summary>
    public void Pause()
    {
        Tint.SetActive(true);
        Time.timeScale = 0;
        GameState = GameState.PAUSE;
        if(lastCarIndex != PlayerPrefs.GetInt("CARS"))
        {
            PlayerPrefs.SetInt("ShowAdsShow", PlayerPrefs.GetInt("ShowAdsShow", 0) + 1);
            lastCarIndex = PlayerPrefs.GetInt("CARS");
            changeCar = true;
            RestartScene(false);
            changeCar = false;
        }

        RestartButton.gameObject.SetActive(true);
        ResumeButton.gameObject.SetActive(true);
        GameOnPauseText.SetActive(true);
        GamePanel.SetActive(false);
        PausePanel.SetActive(true);
        CarSelectPanel.SetActive(false);
        MapSelectPanel.SetActive(false);
        ChangeCarsButton.SetActive(true);
        ChangeMapsButton.SetActive(true);
        // Removes the LoadMainMenu listener added in Start before hiding the button.
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        FindObjectOfType<VehicleCameraController>().ResetCamera();
    }

    public void Gameplay()
    {
        Tint.SetActive(false);
        Time.timeScale = 1;
        GameState = GameState.GAMEPLAY;
        GamePanel.SetActive(true);
        PausePanel.SetActive(false);
        CarSelectPanel.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        FindObjectOfType<VehicleCameraController>().ResetCamera();
    }

    /// <summary>
    /// Replaces any earlier Play listener so one click runs only one handler. When the carousel
    /// accepts the choice, it returns to Pause, which then picks up a changed car index.
    /// </summary>
    public void SelectCar()
    {
        GameOnPauseText.SetActive(false);
        GameState = GameState.SELECT_CAR;
        CarSelectPanel.SetActive(true);
        BackButton.SetActive(true);
        RestartButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ChangeCarsButton.gameObject.SetActive(false);
        ChangeMapsButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        PlayButton.onClick.AddListener(() => {
            if (CarSelectPanel.GetComponent<Carousel>().Select())
            {
                Pause();
            }
        });
    }

    /// <summary>
    /// On an accepted map, it logs an event, counts one step toward an interstitial and opens the
    /// loading scene.
    /// </summary>
    public void SelectMap()
    {
        GameOnPauseText.SetActive(false);
        GameState = GameState.SELECT_MAP;
        MapSelectPanel.SetActive(true);
        BackButton.SetActive(true);
        RestartButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ChangeCarsButton.gameObject.SetActive(false);
        ChangeMapsButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        PlayButton.onClick.AddListener(() => {
            if (MapSelectPanel.GetComponent<Carousel>().Select())
            {
                Analytics.CustomEvent("load_map_from_game");
                PlayerPrefs.SetInt("ShowAdsShow", PlayerPrefs.GetInt("ShowAdsShow", 0) + 1);
                LoadScene();
            }
        });
    }

    /// <summary>
    /// Saves the current state in lastMode so ToLastState can restore it when the window closes.
    /// </summary>
    public void RemoveAdsWindow()
    {
        TintSmall.SetActive(true);
        lastMode = GameState;
        currentWindow = RemoveAdsPanel;
        GameState = GameState.REMOVE_ADS_WINDOW;
        BackButton.SetActive(true);
        RemoveAdsPanel.SetActive(true);
    }

    public void AddMoneyWindow()
    {
        enoughMoneyText.gameObject.SetActive(false);
        BackButton.SetActive(true);
        TintSmall.SetActive(true);
        lastMode = GameState;
        currentWindow = AddMoneyPanel;
        GameState = GameState.ADD_MONEY_WINDOW;
        AddMoneyPanel.SetActive(true);
    }

    /// <summary>
    /// Grants 15000 money, saves at once, animates the labels and closes the popup.
    /// </summary>
    public void OnPurchaseAddMoneyComplete(Product product)
    {
        Analytics.CustomEvent("add_money_donate");
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 15000);
        PlayerPrefs.Save();
        StartCoroutine(ChangeMoney());
        ToLastState();
    }

    public void OnPurchaseDisableAdsComplete(Product product)
    {
        AdManager.BuyNoAds();
        DisableAdsButton.SetActive(false);
        StartCoroutine(ChangeMoney());
        ToLastState();
    }

    /// <summary>
    /// Grants 1500 only when the callback reports success; otherwise the popup stays open.
    /// </summary>
    public void OnWatchAds()
    {
        AdManager.ShowRewarded((bool success) => {
            if (success)
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 1500);
                PlayerPrefs.Save();
                StartCoroutine(ChangeMoney());
                ToLastState();
            }
        }, "AddMoneyInGame");
    }

    /// <summary>
    /// Turning turbo on needs a full tank, while turning it off is always allowed. LateUpdate calls
    /// this to switch turbo off when the tank empties.
    /// </summary>
    public void PressTurbo()
    {
        if (!nitroPressed && curNitroTime < maxNitroTime)
            return;

        nitroPressed = !nitroPressed;
        GameObject.FindObjectOfType<DamageManager1>().turbo = nitroPressed;
    }

    /// <summary>
    /// The ShowAdsShow counter is raised by map loads, full restarts and car changes. Once it
    /// exceeds 3, which happens on the fourth count, it resets to 0 and an interstitial is
    /// requested before the loading scene opens. LoadMainMenu sets GameControllers.NextScene before
    /// calling this.
    /// </summary>
    public static void LoadScene()
    {
        if (PlayerPrefs.GetInt("ShowAdsShow", 0) > 3)
        {
            PlayerPrefs.SetInt("ShowAdsShow", 0);
            AdManager.ShowInter("LoadGameScene");
        }
        SceneManager.LoadScene("LoadScene");
    }

    /// <summary>
    /// Handles back and Escape. An open popup is closed first, its saved state is restored, and the
    /// back button is hidden if that state is PAUSE. Otherwise gameplay and both selection screens
    /// go to Pause, and Pause returns to Gameplay; the popup states have no case here.
    /// </summary>
    public void ToLastState()
    {
        if (currentWindow != null)
        {
            TintSmall.SetActive(false);
            currentWindow.SetActive(false);
            GameState = lastMode;
            if(GameState == GameState.PAUSE)
            {
                BackButton.SetActive(false);
            }
            currentWindow = null;
            return;
        }
        switch (GameState)
        {
            case GameState.GAMEPLAY:
                Pause();
                break;
            case GameState.SELECT_CAR:
                Pause();
                break;
            case GameState.PAUSE:
                Gameplay();
                break;
            case GameState.SELECT_MAP:
                Pause();
                break;
        }
    }

    /// <summary>
    /// Logs restart_map or restart_car. A full restart reloads through LoadScene and counts toward
    /// an interstitial; otherwise the vehicle respawns in place, passing changeCar.
    /// </summary>
    public void RestartScene(bool full)
    {
        Analytics.CustomEvent("restart_" + (full ? "map" : "car"));
        if (full)
        {
            PlayerPrefs.SetInt("ShowAdsShow", PlayerPrefs.GetInt("ShowAdsShow", 0) + 1);
            LoadScene();
        }
        else
        {
            GameObject.FindObjectOfType<respawn>().Respawn(changeCar);
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
