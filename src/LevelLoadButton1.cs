/*
 * In-game UI controller that switches between gameplay, pause, car select, map select and two
 * small modal windows through the shared static panelMode, and freezes time whenever that mode is
 * not gameplay. Each frame it animates the money label toward the stored total, pops up
 * added-money notices, drains and refills a nitro gauge, and derives speed and gear text from the
 * vehicle. Escape goes through ToLastState, which first closes an open modal window and otherwise
 * toggles between pause and gameplay. The slow setting, money, selected car and audio levels are
 * read from PlayerPrefs, and purchase and rewarded-ad callbacks add money before returning to the
 * previous state.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoadButton1 : MonoBehaviour
{    public GameObject Tint;
    public GameObject TintSmall;

    /// <summary>
    /// One indicator per SLOW value 0, 1 and 2, indexed by that value, so at least three entries
    /// are needed.
    /// </summary>
    public GameObject[] buttons_Slow;
    /// <summary>
    /// Non-null only while a modal window is open; ToLastState checks it first so Escape closes the
    /// window instead of changing panels.
    /// </summary>
    private GameObject currentWindow;
    /// <summary>
    /// Mode to restore when the modal window closes, captured when RemoveAdsWindow or
    /// AddMoneyWindow opens.
    /// </summary>
    private PanelMode lastMode;
    public static PanelMode panelMode;

    [Header("Панели")]
    public GameObject PausePanel;
    public GameObject GamePanel;
    public GameObject CarSelectPanel;
    public GameObject MapSelectPanel;
    public GameObject RemoveAdsPanel;
    public GameObject AddMoneyPanel;
    public Button ResumeButton;
    public Button RestartButton;
    public Button BuyButton;
    public Button PlayButton;

    public Text currentMoney;
    public GameObject DisableAdsButton;
    public GameObject GameOnPauseText;
    public GameObject BackButton;
    public GameObject ChangeCarsButton;
    public GameObject ChangeMapsButton;
    /// <summary>
    /// True only for the duration of the RestartScene call inside Pause, so the respawn is told a
    /// different car was chosen.
    /// </summary>
    private bool changeCar;
    /// <summary>
    /// CARS value already applied in the scene; Pause compares against it to detect a new car
    /// selection.
    /// </summary>
    private int lastCarIndex;
    public Text plusMoneyText;
    public Text enoughMoneyText;

    public GameObject musicButton;
    public GameObject soundButton;
    public AudioMixerGroup audios;

    public Text SpeedText;
    bool nitroPressed;
    /// <summary>
    /// Remaining nitro in seconds; the gauge is full when this equals maxNitroTime.
    /// </summary>
    float curNitroTime = 2, maxNitroTime = 2;
    float lastNitroTime;


    public Image nitroCircle, nitroValue;

    /// <summary>
    /// -1 means reverse, -2 neutral, 1 to 6 forward gears, as assigned in LateUpdate.
    /// </summary>
    int gear = 1;
    public Text TurnText;

    void Start()
    {
        Physics.gravity = new Vector3(0, -9.81f, 0);
        panelMode = PanelMode.GAMEPLAY;
        // Start always resets SLOW to 1, so CheckOnSlow below shows the second indicator
        // regardless of the earlier choice.
        PlayerPrefs.SetInt("SLOW", 1);
        DisableAdsButton.SetActive(PlayerPrefs.GetInt("NoAdsBuy", 0) == 0);

        // The base image shows for a stored level of -80 and the "On" child for 0; any other
        // stored value shows neither.
        musicButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == -80;
        musicButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("music", 0) == 0;
        soundButton.GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == -80;
        soundButton.transform.Find("On").GetComponent<Image>().enabled = PlayerPrefs.GetInt("sound", 0) == 0;
        // Clearing listeners first leaves exactly one LoadMainMenu handler on the back button.
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.GetComponent<Button>().onClick.AddListener(LoadMainMenu);
        lastCarIndex = PlayerPrefs.GetInt("CARS");
        currentMoney.text = "$" + PlayerPrefs.GetInt("money");
        // Routes every active audio source except the one on the GameControllers object into the
        // assigned mixer group.
        foreach (AudioSource item in FindObjectsOfType<AudioSource>())
        {
            if (item.gameObject.name != "GameControllers")
            {
                item.outputAudioMixerGroup = audios;
            }
        }
        CheckOnSlow();


        if (GameControllers.instance.currentLanguage == "Russian")
        {
            buttons_Slow[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("on");
            buttons_Slow[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("off");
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
        // Stores "start" under MAPS before loading the LoadScene scene.
        PlayerPrefs.SetString("MAPS", "start");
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
    /// Exactly one indicator is active for SLOW values 0, 1 or 2; any other value hides all three.
    /// </summary>
    void CheckOnSlow()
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
        // F5 cycles the setting 0 → 1 → 2 → 0; a value outside that range is left unchanged.
        if (Input.GetKeyDown(KeyCode.F5))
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
        if (Input.GetKeyDown(KeyCode.R))
        {
            FindObjectOfType<respawn>().Respawn(false);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToLastState();
        }
    }

    /// <summary>
    /// Counts the label from the last shown amount to the current money over about one real second.
    /// Writing cur_money right away stops LateUpdate from starting another run next frame. Unscaled
    /// time keeps it moving while paused at timeScale 0; e.g. 1000 to 3000 shows $2000 at half a
    /// second.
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

    void LateUpdate()
    {
        // Re-applied every frame, so time stays frozen in every non-gameplay mode until Gameplay
        // sets it back to 1.
        if (panelMode != PanelMode.GAMEPLAY)
        {
            Time.timeScale = 0;
        }
        if (PlayerPrefs.GetInt("cur_money") != PlayerPrefs.GetInt("money"))
        {
            StartCoroutine(ChangeMoney());
        }
        // Amounts of 10 or less are neither shown nor reset to 0.
        if (PlayerPrefs.GetInt("add_money", 0) > 10)
        {
            plusMoneyText.text = "+$" + PlayerPrefs.GetInt("add_money", 0);
            PlayerPrefs.SetInt("add_money", 0);
            plusMoneyText.GetComponent<Animator>().SetTrigger("add_money");
        }

        // While released, nitro refills at a third of game time, so refilling the full 2 seconds
        // takes 6 seconds; while pressed it drains 1 per second, and reaching 0 calls PressTurbo
        // to switch it off.
        if (!nitroPressed && curNitroTime < maxNitroTime)
        {
            curNitroTime += Time.deltaTime / 3;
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
        // Fill shows the used share: 0 when full, 1 when empty; with 0.5 left it is (2 - 0.5) / 2
        // = 0.75.
        nitroCircle.fillAmount = (maxNitroTime - curNitroTime) / maxNitroTime;
        nitroValue.fillAmount = (maxNitroTime - curNitroTime) / maxNitroTime;

        if (FindObjectOfType<VehicleController>())
        {
            float speed = FindObjectOfType<VehicleController>().speed;

            // Below -2 is reverse, -2 to 2 neutral, then one gear per 20 units of speed up to 6
            // from 100; speed 45 gives gear 3.
            gear = speed < -2 ? -1 : speed >= -2 && speed <= 2 ? -2 : speed < 20 ? 1 :
             speed < 40 ? 2 : speed < 60 ? 3 : speed < 80 ? 4 : speed < 100 ? 5 : 6;

            // Neutral always shows 0, and reverse shows the magnitude, e.g. -7.6 floors to -8 and
            // is shown as 8.
            SpeedText.text = Mathf.Abs(Mathf.FloorToInt(gear == -2 ? 0 : speed)).ToString();
            TurnText.text = gear == -1 ? "R" : gear == -2 ? "N" : gear.ToString();
        }

    }

    public void Pause()
    {
        Tint.SetActive(true);
        Time.timeScale = 0;

        panelMode = PanelMode.PAUSE;
        // A car picked since the last pause is applied by respawning with changeCar set, which is
        // then cleared.
        if (lastCarIndex != PlayerPrefs.GetInt("CARS"))
        {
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
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);

        // Needs a VehicleCameraController in the scene, or this throws.
        FindObjectOfType<VehicleCameraController>().ResetCamera();


    }

    public void Gameplay()
    {
        Tint.SetActive(false);
        Time.timeScale = 1;

        panelMode = PanelMode.GAMEPLAY;

        GamePanel.SetActive(true);
        PausePanel.SetActive(false);
        CarSelectPanel.SetActive(false);

        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);

        FindObjectOfType<VehicleCameraController>().ResetCamera();


    }

    public void SelectCar()
    {
        GameOnPauseText.SetActive(false);
        panelMode = PanelMode.SELECT_CAR;
        CarSelectPanel.SetActive(true);
        BackButton.SetActive(true);
        RestartButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ChangeCarsButton.gameObject.SetActive(false);
        ChangeMapsButton.gameObject.SetActive(false);

        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        // Play returns to Pause, which applies a new car through the CARS comparison.
        PlayButton.onClick.AddListener(() =>
        {
            Pause();
        });


    }

    public void SelectMap()
    {
        GameOnPauseText.SetActive(false);
        panelMode = PanelMode.SELECT_MAP;
        MapSelectPanel.SetActive(true);
        BackButton.SetActive(true);
        RestartButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ChangeCarsButton.gameObject.SetActive(false);
        ChangeMapsButton.gameObject.SetActive(false);

        BuyButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        PlayButton.onClick.RemoveAllListeners();
        PlayButton.onClick.AddListener(() =>
        {
            // Play here reloads through the loading scene, unlike car select, which respawns in
            // place.
            LoadScene();
        });
    }

    public void RemoveAdsWindow()
    {
        TintSmall.SetActive(true);
        // Saving the mode before switching lets ToLastState bring back the panel underneath the
        // window.
        lastMode = panelMode;
        currentWindow = RemoveAdsPanel;
        panelMode = PanelMode.REMOVE_ADS_WINDOW;
        BackButton.SetActive(true);
        RemoveAdsPanel.SetActive(true);

    }
    public void AddMoneyWindow()
    {
        enoughMoneyText.gameObject.SetActive(false);
        BackButton.SetActive(true);
        TintSmall.SetActive(true);
        lastMode = panelMode;
        currentWindow = AddMoneyPanel;
        panelMode = PanelMode.ADD_MONEY_WINDOW;
        AddMoneyPanel.SetActive(true);
    }

    public void OnPurchaseAddMoneyComplete(UnityEngine.Purchasing.Product product)
    {
        // Raising money is enough for the label; LateUpdate sees it differ from cur_money and
        // starts the count animation.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 15000);
        PlayerPrefs.Save();
        ToLastState();

    }
    public void OnPurchaseDisableAdsComplete(UnityEngine.Purchasing.Product product)
    {
        AdManager.BuyNoAds();



        DisableAdsButton.SetActive(false);
        ToLastState();

    }
    public void OnWatchAds()
    {
        // It returns to the last state whether or not the reward was granted.
        AdManager.ShowRewarded((bool success) =>
        {
            if (success)
            {
                // A successful reward adds 2000 and saves at once.
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 2000);
                PlayerPrefs.Save();
            }

            ToLastState();
        }, "AddMoneyInGame");
    }
    public void PressTurbo()
    {
        // Turbo can only be switched on with a full gauge; switching it off is always allowed.
        if (!nitroPressed && curNitroTime < maxNitroTime)
        {
            return;
        }

        nitroPressed = !nitroPressed;

        // Needs a DamageManager1 in the scene, which receives the new turbo state.
        FindObjectOfType<DamageManager1>().turbo = nitroPressed;
    }
    public void LoadScene()
    {
        // Clears Unity's asset bundle cache before the loading scene starts.
        Caching.ClearCache();
        SceneManager.LoadScene("LoadScene");

    }

    public void ToLastState()
    {
        // An open window is closed first; returning to pause also hides the back button, which
        // Pause keeps hidden.
        if (currentWindow != null)
        {
            TintSmall.SetActive(false);
            currentWindow.SetActive(false);
            panelMode = lastMode;
            if (panelMode == PanelMode.PAUSE)
            {
                BackButton.SetActive(false);
            }
            currentWindow = null;
            return;
        }

        // Window modes have no case, because with no window open they are not expected here.
        switch (panelMode)
        {
            case PanelMode.GAMEPLAY:
                Pause();
                break;
            case PanelMode.SELECT_CAR:
                Pause();
                break;
            case PanelMode.PAUSE:
                Gameplay();
                break;
            case PanelMode.SELECT_MAP:
                Pause();
                break;
        }
    }

    public void RestartScene(bool full)
    {
        // A full restart reloads through the loading scene; otherwise the vehicle respawns in
        // place, passing whether the car changed.
        if (full)
        {
            SceneManager.LoadScene("LoadScene");
        }
        else
        {
            FindObjectOfType<respawn>().Respawn(changeCar);
        }
    }
    public void Quit()
    {
        Application.Quit();
    }
}
