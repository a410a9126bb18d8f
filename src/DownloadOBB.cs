/*
 * Shows a loading screen while the scene named by GameControllers.NextScene is prepared. Start
 * sets a background image, sets up the asset bundle manager once per process through a static
 * flag, then either loads the "start" scene directly or reads the bundle's download size and loads
 * the level from its asset bundle. A parallel panel coroutine shows progress from the shared
 * static operations and clears each one when it finishes.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DownloadOBB : MonoBehaviour
{
    public static WWW CurrentLoadOperation;
    public static AsyncOperation CurrentLoadSceneOperation;
    [SerializeField]
    private GameObject _loadingPanel;
    [SerializeField]
    private Image _loadingProgress;
    [SerializeField]
    private Text _loadingText;
    public  static bool AssetBundlesInited;
    public static string SourceUrl = "http://203.0.113.10/AssetBundles/";
    public Image background;
    /// <summary>
    /// Download size in megabytes shown by the panel, kept at 5 when the size can't be read.
    /// </summary>
    static float _downloadSize = 5f;
    private AsyncOperation async = null;

    IEnumerator Start()
    {
        background.sprite = Resources.Load<Sprite>("Images/"+GameControllers.NextScene);

        if (!AssetBundlesInited)
        {
            yield return StartCoroutine(Initialize());
        }
        if (GameControllers.NextScene == "start")
        {
            yield return new WaitForSecondsRealtime(0.3f);
            yield return SceneManager.LoadSceneAsync("start");
        }
        else
        {
            // The bundle name is the lower-cased scene name, and the size is read first so the
            // panel shows real megabyte totals.
            yield return StartCoroutine(GetFileSize(AssetBundleManager.BaseDownloadingURL + GameControllers.NextScene.ToLower()));
            AssetBundleLoadOperation request =AssetBundleManager.LoadLevelAsync(GameControllers.NextScene.ToLower(), GameControllers.NextScene, false);
            // A null request ends Start without showing the panel.
            if (request == null)
            
                yield break;

            // Not awaited, so progress updates run alongside the level load.
            StartCoroutine(LoadingPanel());
            yield return StartCoroutine(request);
        }

    }

    /// <summary>
    /// Waits for the WWW fetch and builds a sprite covering the whole texture with its pivot at the
    /// bottom-left corner. It passes the sprite to the callback, if there is one, before disposing
    /// the request.
    /// </summary>
    private static IEnumerator LoadImageCoroutine(string file, System.Action<Sprite> onLoadingCompleted)
    {
        WWW request = new WWW(file);
        yield return request;
        Texture2D texture = request.texture;

        if (onLoadingCompleted != null)
            onLoadingCompleted(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0)));
        request.Dispose();


    }
    public static IEnumerator GetFileSize(string url)
    {
        using (UnityWebRequest uwr = UnityWebRequest.GetAssetBundle(url))
        {
            uwr.method = "HEAD";
            yield return uwr.Send();
            // A failed request or a missing Content-Length header leaves the size as it was.
            float size;
            if (float.TryParse(uwr.GetResponseHeader("Content-Length"), out size))
                _downloadSize = size / Mathf.Pow(1024,2);
        }
    }
    IEnumerator LoadingPanel()
    {
        // With no active bundle download, the scene-load progress is shown instead.
        if (CurrentLoadOperation == null || CurrentLoadOperation.isDone)
        {
            StartCoroutine(LoadingScenePanel());
            yield break;
        }
        _loadingPanel.SetActive(true);
        string downloadText = GameControllers.instance.GetWordOfCurrentLanguage("Download Text");

        while (!CurrentLoadOperation.isDone)

        {
            _loadingProgress.fillAmount = CurrentLoadOperation.progress;
            // E.g. progress 0.5 with a 5 MB size gives "(2.50 mb / 5.00 mb)".
            _loadingText.text = string.Format(downloadText + " ({0:0.00} mb / {1:0.00} mb)", CurrentLoadOperation.progress * _downloadSize, _downloadSize);
            yield return null;
        }
        CurrentLoadOperation = null;
        _loadingPanel.SetActive(false);
    }



    IEnumerator LoadingScenePanel()
    {
        // Returns at once if there is no pending scene load.
        if (CurrentLoadSceneOperation == null || CurrentLoadSceneOperation.isDone)
            yield break;
        while (!CurrentLoadSceneOperation.isDone)

        {
            _loadingProgress.fillAmount = CurrentLoadSceneOperation.progress;
            yield return null;
        }
        CurrentLoadSceneOperation = null;
    }


    static void InitializeSourceUrl()
    {
        AssetBundleManager.SetSourceAssetBundleURL(SourceUrl);

    }
    public IEnumerator Initialize()
    {
        // Set before any waiting, so a later Start skips initialization even while this one is
        // still running.
        AssetBundlesInited = true;

        InitializeSourceUrl();
        Debug.Log("AssetBundlePath " + AssetBundleManager.BaseDownloadingURL);


        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);
    }
}
