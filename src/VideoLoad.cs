/*
 * Plays the intro video from streaming assets, then opens the start scene or shows a tutorial
 * prompt on first launch. Start prepares the player and begins LoadLevelWithBar, while Update
 * records any tap so the user can skip playback. All waits share curTime, which caps the total
 * wait at maxTime seconds. Whether the tutorial was passed is kept in PlayerPrefs through
 * TutorialPassed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoLoad : MonoBehaviour
{
    public GameObject TutorialPanel;
    public Text baseText;
    public Camera cameraS;
    public GameObject canvas;
    private VideoPlayer video;
    private AsyncOperation async;
    private float curTime;
    private bool needLoad;
    private bool needSee;
    private bool _clicked;
    private bool need;
    /// <summary>
    /// A single budget in seconds for all three waits in LoadLevelWithBar, since curTime is never
    /// reset between them.
    /// </summary>
    private float maxTime = 20;

    /// <summary>
    /// Stored as 1 or 0, and a missing key reads as false, so a fresh install shows the tutorial
    /// prompt; the setter saves at once.
    /// </summary>
    public static bool TutorialPassed
    {
        get { return PlayerPrefs.GetInt("TutorialPassed", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("TutorialPassed", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    void Start()
    {
        if (needLoad)
        {
            Load();
        }
        video = GetComponent<VideoPlayer>();
        video.url = Application.streamingAssetsPath + "/Video/Intro.mp4";
        video.Prepare();
        // Sends audio track 0 of the video through the AudioSource on this object.
        video.SetTargetAudioSource(0, GetComponent<AudioSource>());
        StartCoroutine(LoadLevelWithBar());
    }

    private static void Load()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            Debug.Log("Use GooglePlayDownloader only on Android device!");
            return;
        }

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            Debug.Log("External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            // Substring removes the expPath prefix, so only the part of each OBB path after it is
            // logged.
            Debug.Log("Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));
            Debug.Log("Patch = ..." + (patchPath == null ? " NOT AVAILABLE" : patchPath.Substring(expPath.Length)));

            if (mainPath == null || patchPath == null)
            { 
                GooglePlayDownloader.FetchOBB();
            }
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) _clicked = true;
    }
    IEnumerator LoadLevelWithBar()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        // Each phase ends on its own condition or when curTime reaches 20; for example, if
        // preparing takes 18 s, starting playback and playing share the remaining 2 s.
        while (!video.isPrepared && curTime < maxTime)
        {
            curTime += Time.deltaTime;
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
        // Called even when preparation ran out of time.
        video.Play();
        while (!video.isPlaying && curTime < maxTime)
        {
            curTime += Time.deltaTime;
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }

        canvas.SetActive(false);
        // A tap recorded in Update ends this wait early.
        while (video.isPlaying && curTime < maxTime && !_clicked)
        {
            curTime += Time.deltaTime;
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
        if (TutorialPassed)
        {
            SceneManager.LoadScene("start");
        }
        else
        {
            baseText.text = GameControllers.instance.GetWordOfCurrentLanguage("tutorial_welcome_text");
            TutorialPanel.SetActive(true);
        }
    }

    public void StartTutorial()
    {
        // NextScene must be set before LoadScene opens, because the target level is passed through
        // that static field.
        PlayerPrefs.SetInt("CARS",4);
        GameControllers.NextScene = "Crash_level_5";
        SceneManager.LoadScene("LoadScene");
    }

    public void CloseTutorial()
    {
        // Set before leaving the scene, so later launches go straight to the start scene.
        TutorialPassed = true;
        TutorialPanel.SetActive(false);
        SceneManager.LoadScene("start");
    }

    /// <summary>
    /// Runs only when need is true. It waits for playback, reads the drawn screen and, if the
    /// centre pixel is pure black, treats the video as not shown: it turns off the camera and
    /// brings the canvas back.
    /// </summary>
    IEnumerator CheckOnEmpty()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        if (need)
        {
            while (!video.isPlaying)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // The screen can be read only once the frame is drawn.
            yield return new WaitForEndOfFrame();
            Rect rectReadPicture = new Rect(0, 0, Screen.width, Screen.height);
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(rectReadPicture, 0, 0);
            tex.Apply();
            // Equals compares all four colour components exactly, so a pixel that is only close to
            // black does not count.
            if (tex.GetPixel(Screen.width / 2, Screen.height / 2).Equals(Color.black))
            {
                cameraS.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
                canvas.SetActive(true);
                Debug.Log("Disable video");
            }
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            // The readback texture is destroyed by hand because Unity does not free texture memory
            // through garbage collection alone.
            DestroyImmediate(tex);
        }
    }
}
