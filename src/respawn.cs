/*
 * Spawns the tilt controls UI on Awake, then, in Start, the car prefab from Resources "Cars/"
 * chosen by the PlayerPrefs "CARS" index into _cars. Respawn runs a coroutine that builds a new
 * car, destroys the old one and removes leftover "wheels" objects. It then activates the new car
 * and routes every AudioSource except the one on "GameControllers" through the audios mixer group.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
//respawn — воспроизведение объекта в игре
public class respawn : MonoBehaviour
{
    public string[] _cars;
    private GameObject currentCar;

    public AudioMixerGroup audios;
    void Awake()
    {
        Instantiate(Resources.Load<GameObject>("UI/CarTiltControls"));
    }

    void Start()
    {
        // The "CARS" value must be a valid index into _cars.
        currentCar = Instantiate(Resources.Load<GameObject>("Cars/" + _cars[PlayerPrefs.GetInt("CARS")]), transform.position, Quaternion.identity);
        currentCar.SetActive(true);

        if (GameControllers.NextScene == "Crash_level_4" || GameControllers.NextScene == "Crash_level_1")
        {
            currentCar.GetComponentInChildren<Camera>().farClipPlane = 3000;
        }

        foreach (var item in FindObjectsOfType<AudioSource>())
        {
            if(item.gameObject.name != "GameControllers")
            {
                item.outputAudioMixerGroup = audios;
            }
        }
    }
    public void Respawn(bool savePosition)
    {
        StartCoroutine(WaitForDestroy(savePosition));
    }

    IEnumerator WaitForDestroy(bool savePosition)
    {
        Vector3 newPos = currentCar.transform.position;

        if (!savePosition)
        {
            // On these two crash levels a car below y = 0 keeps its height; elsewhere it is lifted
            // to 0.
            if (GameControllers.NextScene != "Crash_level_1" && GameControllers.NextScene != "Crash_level_4")
            {
                if (currentCar.transform.position.y < 0)
                {
                    newPos.y = 0;
                }
            }
        }

        // savePosition keeps the old car's rotation; otherwise the new car spawns upright with
        // identity rotation.
        GameObject car = Instantiate(Resources.Load<GameObject>("Cars/" + _cars[PlayerPrefs.GetInt("CARS")]), newPos,  savePosition ? currentCar.transform.rotation : Quaternion.identity);

        FindObjectOfType<CameraShould>().SetEnable(true);
        Destroy(currentCar);
        // Waits at least one frame's worth of scaled time so the old car is gone before loose
        // wheels are searched for.
        yield return new WaitForSeconds(Time.deltaTime);
        foreach (GameObject wheel in GameObject.FindGameObjectsWithTag("wheels"))//проверим, есть ли еще колеса, которые не стали частью тележки
        {
            Destroy(wheel);
        }
        yield return new WaitForSeconds(Time.deltaTime);
        currentCar = car;
        currentCar.SetActive(true);

        if (GameControllers.NextScene == "Crash_level_4" || GameControllers.NextScene == "Crash_level_1")
        {
            currentCar.GetComponentInChildren<Camera>().farClipPlane = 3000;
        }

        FindObjectOfType<CameraShould>().SetEnable(false);
        

        foreach (var item in FindObjectsOfType<AudioSource>())
        {
            if (item.gameObject.name != "GameControllers")
            {
                item.outputAudioMixerGroup = audios;
            }
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
