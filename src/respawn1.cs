/*
 * On first run (EXP 0), sets SOUND and VOLUME to 1 and marks EXP so this happens once; preferences
 * are saved on every Start.
 */
using UnityEngine;
//respawn — воспроизведение объекта в игре
public class respawn1 : MonoBehaviour
{
    public GameObject[] cars;
    public void Start()
    {
        if (PlayerPrefs.GetInt("EXP") == 0)
        {
            PlayerPrefs.SetInt("SOUND", 1);
            PlayerPrefs.SetInt("VOLUME", 1);
            PlayerPrefs.SetInt("EXP", 1);
        }
        PlayerPrefs.Save();
    }
}
