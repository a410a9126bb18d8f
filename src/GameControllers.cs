/*
 * Keeps one object alive across scene loads that holds the game state, the localized strings, the
 * sound settings and the background music. Start keeps only the first instance, applies the stored
 * volumes and loads the string table for the system language, which LoadAllText then writes into
 * matching UI Text labels. SetIsMenu switches between the menu tune and a random game track, and
 * Update starts another clip whenever the source stops. Every clip comes through LoadClip, whose
 * loadingClip flag keeps Update from starting a second load while one is pending.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControllers : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler so raising it needs no null check; handlers get the new state
    /// first, then the old one.
    /// </summary>
    public static event Action<GameState, GameState> GameStateChanged = (a, b) => { };

    public static GameControllers instance;
    private GameState _gameState;
    public string currentLanguage;
    public bool Donaters;
    public static string NextScene = "start";
    private string lastScene;
    private XmlDocument currentLanguageXml;
    private Dictionary<string, string> dictionary;
    public AudioMixer masterMixer;
    AudioSource source;
    [SerializeField] private string _menuMusic;
    [SerializeField] private string[] _music;
    private int currentTrack;
    private bool _isMenu = true;
    private bool loadingClip;


    public GameState GameState
    {
        get { return _gameState; }
        private set
        {
            // Only a real change raises the event, so setting the same state twice notifies once.
            if (value != _gameState)
            {
                var previous = _gameState;
                _gameState = value;
                GameStateChanged(_gameState, previous);
            }
        }
    }

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A later copy destroys itself before touching any settings, so the first copy's state
            // stays in charge.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        PlayerPrefs.SetInt("Ads", 0);
        PlayerPrefs.Save();

        source = GetComponent<AudioSource>();
        // Stored values are mixer levels in decibels, 0 for on and -80 for off, so they go
        // straight to the mixer; an unset key gives 0.
        masterMixer.SetFloat("SoundEfx", PlayerPrefs.GetInt("sound", 0));
        masterMixer.SetFloat("MusicEfx", PlayerPrefs.GetInt("music", 0));

        List<string> languages = new List<string> { "Russian", "English" };

        currentLanguage = Application.systemLanguage.ToString();

        // Any other system language falls back to English, so the InAppEnglish resource is loaded.
        if (!languages.Contains(currentLanguage))
            currentLanguage = "English";

        dictionary = new Dictionary<string, string>();
        LoadNewLanguage();
    }

    void LoadNewLanguage()
    {
        TextAsset xmlData = (TextAsset)Resources.Load("Languages/InApp" + currentLanguage, typeof(TextAsset));
        currentLanguageXml = new XmlDocument();
        currentLanguageXml.LoadXml(xmlData.text);
        dictionary.Clear();
        XmlNodeList elements = currentLanguageXml.GetElementsByTagName("string");
        foreach (XmlNode str in elements)
        {
            // Keys come from each string element's name attribute; when a name repeats, the first
            // text wins.
            if (!dictionary.ContainsKey(str.Attributes["name"].Value))
                dictionary.Add(str.Attributes["name"].Value, str.InnerText);
        }
    }

    public void LoadAllText()
    {
        Text[] texts = (Text[])FindObjectsOfType(typeof(Text));
        foreach (Text t in texts)
        {
            // A label is matched by its GameObject name, so it only changes when that name is a
            // key in the table.
            if (dictionary.ContainsKey(t.name))
            {
                var word = GetWordOfCurrentLanguage(t.name);
                // Empty entries leave the label unchanged; each asterisk is wrapped in red
                // rich-text colour, so "Name*" shows a red star.
                if (word != string.Empty)
                    t.text = word.Replace("*", "<color=#ff0000ff>*</color>");
            }
        }
    }

    public string GetWordOfCurrentLanguage(string key)
    {
        return dictionary.ContainsKey(key) ? dictionary[key] : string.Empty;
    }

    public void ToInAppSceneLoad()
    {
        LoadInApp(false);
    }

    public void ToDonaterInAppSceneLoad()
    {
        LoadInApp(true);
    }

    void LoadInApp(bool donaters)
    {
        // The scene open before InApp is remembered so ToLastScene can return to it.
        lastScene = SceneManager.GetActiveScene().name;
        Donaters = donaters;
        SceneManager.LoadScene("InApp");
    }

    public void ToLastScene()
    {
        SceneManager.LoadScene(lastScene);
    }

    public void SetIsMenu(bool menu)
    {
        if (_isMenu != menu)
        {
            _isMenu = menu;
            // Integer Range excludes the upper bound, so with three tracks the index is 0, 1 or 2.
            currentTrack = UnityEngine.Random.Range(0, _music.Length);
            LoadClip("Music/" + (_isMenu == false ? _music[currentTrack] : _menuMusic), (clip) =>
            {
                source.clip = clip;
                source.Play();
            });
        }
    }

    void Update()
    {
        // When a clip ends, the menu tune repeats, while in game the next track plays. Nothing new
        // is loaded while a clip is still loading.
        if (!source.isPlaying && !loadingClip)
        {
            if (_isMenu)
                LoadClip("Music/" + _menuMusic, (clip) =>
                {
                    source.clip = clip;
                    source.Play();
                });
            else if (_music.Length > 0)
            {
                // Repeat wraps the index, so after index 2 of three tracks the next one is index
                // 0.
                currentTrack = (int)Mathf.Repeat(currentTrack + 1, _music.Length);
                LoadClip("Music/" + _music[currentTrack], (clip) =>
                {
                    source.clip = clip;
                    source.Play();
                });
            }
        }
    }

    public void SetSoundLevel(GameObject soundTumbler)
    {
        int i = PlayerPrefs.GetInt("sound", 0);
        // The stored level toggles: 0 becomes -80 and any other value becomes 0, then it is saved
        // and sent to the mixer.
        if (i == 0)
            i = -80;
        else
            i = 0;

        // The switch's own image shows the off state and its child named On shows the on state.
        soundTumbler.GetComponent<Image>().enabled = i == -80;
        soundTumbler.transform.Find("On").GetComponent<Image>().enabled = i == 0;
        PlayerPrefs.SetInt("sound", i);
        PlayerPrefs.Save();
        masterMixer.SetFloat("SoundEfx", i);
    }

    public void SetMusicLevel(GameObject musicTumbler)
    {
        int i = PlayerPrefs.GetInt("music", 0);
        if (i == 0)
            i = -80;
        else
            i = 0;

        musicTumbler.GetComponent<Image>().enabled = i == -80;
        musicTumbler.transform.Find("On").GetComponent<Image>().enabled = i == 0;
        PlayerPrefs.SetInt("music", i);
        PlayerPrefs.Save();
        masterMixer.SetFloat("MusicEfx", i);
    }

    public void LoadClip(string fileName, Action<AudioClip> onLoadingCompleted)
    {
        // Set before the coroutine starts and cleared in its callback, so Update waits until this
        // clip arrives.
        loadingClip = true;
        StartCoroutine(LoadClipCoroutine(Application.streamingAssetsPath + "/" + fileName + ".ogg", (clip) =>
        {
            loadingClip = false;
            if (onLoadingCompleted != null)
                onLoadingCompleted(clip);
        }));
    }

    static System.Collections.IEnumerator LoadClipCoroutine(string file, Action<AudioClip> onLoadingCompleted) 
    {
        WWW request = new WWW(file);
        // Waits until the download finishes, then builds the clip with the 3D and streaming flags
        // set and disposes the request after the callback.
        yield return request;

        if (onLoadingCompleted != null)
            onLoadingCompleted(request.GetAudioClip(true, true));

        request.Dispose();
    }
}
