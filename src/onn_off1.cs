/*
 * Every frame, switches this object's AudioListener off when the saved VOLUME preference is 0, and
 * on otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class onn_off1 : MonoBehaviour {
	public string prefs;
	public Camera sett;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// GetInt returns 0 for a missing key, so an unset preference also disables the listener.
		if (PlayerPrefs.GetInt("VOLUME")==0)
		{
			gameObject.GetComponent<AudioListener>().enabled= false ;
		}
		else
		{
			gameObject.GetComponent<AudioListener>().enabled= true ;
		}

	}
}
