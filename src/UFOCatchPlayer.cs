using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOCatchPlayer : MonoBehaviour {
	public Material defaultMaterial;
	public Material newMaterial;
	private UFOFollowPlayer _followPlayer;
	private bool cTag = false;
	// Use this for initialization
	void Start () {
		_followPlayer = GetComponentInParent<UFOFollowPlayer> ();
	}

	/// <summary>
	/// Runs one second after the car leaves the beam and ends the lift early.
	/// </summary>
	IEnumerator Wait(Collider other){
		yield return new WaitForSeconds (1f);
		CheckOnTag (other.transform);
		if (cTag)
			_followPlayer.CatchPlayer (false);
		cTag = false;
	}

	void OnTriggerEnter(Collider other){
		// Catches only while chasing, or while CurType holds the enum's default value.
		if (_followPlayer.CurType == FlyType.Follow || _followPlayer.CurType == default(FlyType)) {
			CheckOnTag (other.transform);
			if (cTag)
				_followPlayer.CatchPlayer (true);
			cTag = false;
		}
	}

	void OnTriggerExit(Collider other){
		if (_followPlayer.CurType == FlyType.Catched) {
			StartCoroutine (Wait(other));
		}
	}
		
	/// <summary>
	/// Walks up the parents, so a collider on any child of the tagged object counts.
	/// </summary>
	void CheckOnTag(Transform trObj){
		if (trObj.CompareTag (_followPlayer.Tag)) {
			cTag = true;
			return;
		}
		if (trObj.parent != null)
			CheckOnTag (trObj.parent);
	}

	public void ChangeColor(bool red) {
		GetComponent<Renderer> ().material = red ? newMaterial : defaultMaterial;
	}
}
