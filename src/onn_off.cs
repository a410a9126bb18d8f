using UnityEngine;
using UnityEngine.UI;
public class onn_off : MonoBehaviour {
	public string prefs;
	public GameObject sett;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A missing SOUND key reads as 0, so the element stays hidden until the preference is
		// saved.
		if (PlayerPrefs.GetInt("SOUND")==0)
		{
			sett.SetActive (false);
		}
		else
		{
			sett.SetActive (true);
		}
	}
}
