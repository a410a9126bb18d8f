/*
 * Trigger on a child of the UFO that reports catches to the parent UFOFollowPlayer. An object
 * entering while the UFO is in Follow or the enum's default mode starts a catch if it, or any
 * ancestor, has the player tag. Leaving while in Catched mode waits one second, checks the tag
 * again and calls CatchPlayer(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOCatchPlayer : MonoBehaviour {
	public Material defaultMaterial;
	public Material newMaterial;
	private UFOFollowPlayer _followPlayer;
	/// <summary>
	/// Output of CheckOnTag; each caller reads it and sets it back to false.
	/// </summary>
	private bool tagFound = false;
	// Use this for initialization
	void Start () {
		_followPlayer = GetComponentInParent<UFOFollowPlayer> ();
	}

	IEnumerator Wait(Collider other){
		yield return new WaitForSeconds (1f);
		CheckOnTag (other.transform);
		if (tagFound)
			_followPlayer.CatchPlayer (false);
		tagFound = false;
	}

	void OnTriggerEnter(Collider other){
		if (_followPlayer.CurType == FlyType.Follow || _followPlayer.CurType == default(FlyType)) {
			CheckOnTag (other.transform);
			if (tagFound)
				_followPlayer.CatchPlayer (true);
			tagFound = false;
		}
	}

	void OnTriggerExit(Collider other){
		if (_followPlayer.CurType == FlyType.Catched) {
			StartCoroutine (Wait(other));
		}
	}
		
	/// <summary>
	/// Walks up the parent chain, so a hit on any child collider of the tagged object counts.
	/// </summary>
	void CheckOnTag(Transform current){
		if (current.CompareTag (_followPlayer.Tag)) {
			tagFound = true;
			return;
		}
		if (current.parent != null)
			CheckOnTag (current.parent);
	}

	public void ChangeColor(bool red) {
		GetComponent<Renderer> ().material = red ? newMaterial : defaultMaterial;
	}
}
