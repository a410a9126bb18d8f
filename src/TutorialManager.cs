/*
 * Runs a step-by-step tutorial overlay, but only while VideoLoad.TutorialPassed is false. Each
 * SwitchStage call advances stageNumber, shows localized text, finds one scene control, clones it
 * into the tutorial panel and hides the original, so the player presses the clone. That press runs
 * Close and then starts the next SwitchStage after one real-time second, which restores the
 * original and destroys the clone first. The completion stage adds 3000 to saved money, marks the
 * tutorial passed and moves on through the tint image's button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class TutorialManager : MonoBehaviour {
	[SerializeField]
	GameObject buttonsBlock;
	[SerializeField]
	Button yesButton;
	[SerializeField]
	Button noButton;
	[SerializeField]
	Text baseText;
	[SerializeField]
	Image girlImage;
	[SerializeField]
	Image tintImage;
	[SerializeField]
	GameObject tutorialPanel;
	TutorialStage stage;
	/// <summary>
	/// Original scene control for the current stage; non-null means it is hidden and newGameObject
	/// is its clone.
	/// </summary>
	GameObject lastGameObject = null;
	GameObject newGameObject;
	[SerializeField]
	GameManager _levelLoadButton1;
	/// <summary>
	/// One delegate that runs Close first and then schedules the next stage.
	/// </summary>
	UnityEngine.Events.UnityAction lastListener;
	/// <summary>
	/// Guards Close so it acts once per stage; SwitchStage resets it.
	/// </summary>
	bool close = false;
	/// <summary>
	/// Starts at -1 so the first increment gives stage value 0.
	/// </summary>
	int stageNumber = -1;

	// Use this for initialization
	void Start () {
		if (VideoLoad.TutorialPassed == false) {
			tutorialPanel.SetActive(true);
			_levelLoadButton1.SLOWSET1 ();
			StartCoroutine (SwitchStage ());
		}
	}

	/// <summary>
	/// WaitForSecondsRealtime ignores Time.timeScale, so the delay still ends if the game clock is
	/// slowed or paused.
	/// </summary>
	public IEnumerator SwitchStage (float waitTime = 0f) {
		// Undoes the previous stage before showing the next: the original control comes back and
		// its clone is removed.
		if (lastGameObject != null) {
			lastGameObject.SetActive (true);
			Destroy (newGameObject);
			lastGameObject = null;
		}
		tutorialPanel.SetActive (false);
		yield return new WaitForSecondsRealtime (waitTime);
		_levelLoadButton1.SLOWSET1 ();
		tutorialPanel.SetActive (true);
		stageNumber++;
		// A stage number with no matching case falls to default, which loads the main menu and
		// hides the panel.
		stage = (TutorialStage)stageNumber;
		switch (stage) {
		case TutorialStage.SPEED_UP_INFO:
			buttonsBlock.SetActive (false);
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_speed_up_text");
			lastGameObject = GameObject.Find ("Accelerator");
			break;
		case TutorialStage.SPEED_DOWN_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_speed_down_text");
			lastGameObject = GameObject.Find ("Brake");
			break;
		case TutorialStage.PRESS_ARROWS_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_arrows_text");
			lastGameObject = GameObject.Find ("right");
			break;
		case TutorialStage.SWITCH_CAMERA_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_camera_text");
			lastGameObject = GameObject.Find ("cam");
			break;
		case TutorialStage.SWITCH_SLOW_MODE_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_slow_text");
			// Tries buttonslow1, buttonslow2 and so on, keeping the first name found in the scene.
			int i = 1;
			do {
				lastGameObject = GameObject.Find ("buttonslow" + i);
				i++;
			} while (lastGameObject == null);
			break;
		case TutorialStage.PRESS_NITRO_BUTTON_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_nitro_text");
			lastGameObject = GameObject.Find ("Nitro Full Big");
			break;
		case TutorialStage.PRESS_REFRESH_AUTO_INFO:
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_refresh_text");
			lastGameObject = GameObject.Find ("Refresh");
			break;
		case TutorialStage.COMPLETE_TUTORIAL_INFO:
			girlImage.gameObject.SetActive (true);
			baseText.text = GameControllers.instance.GetWordOfCurrentLanguage ("tutorial_complete_text");
			// A missing money key counts as 0, so the total becomes 3000 in that case.
			PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money", 0) + 3000);
			VideoLoad.TutorialPassed = true;
			// This stage clones no control, so the tint image's button is what advances to the
			// next stage.
			tintImage.GetComponent<Button> ().enabled = true;
			tintImage.GetComponent<Button> ().onClick.AddListener (() => {
				StartCoroutine (SwitchStage (1));
			});
			break;
		default:
			_levelLoadButton1.LoadMainMenu ();
			tutorialPanel.SetActive (false);
			break;
		}
		if (lastGameObject != null) {
			lastListener = Close;
			lastListener += () => {
				StartCoroutine (SwitchStage (1));
			};
			newGameObject = Instantiate (lastGameObject, tutorialPanel.transform);
			// Touch-axis controls report presses through downButton, not onClick, so the listener
			// goes to whichever the clone has.
			if (newGameObject.GetComponent<AxisTouchButton> ()) {
				newGameObject.GetComponent<AxisTouchButton> ().downButton += () => {
					lastListener ();
				};
			} else {
				newGameObject.GetComponent<Button> ().onClick.AddListener (lastListener);
			}
			// Hiding the original leaves only the clone, inside the panel, to be pressed.
			lastGameObject.SetActive (false);
		}
		close = false;
	}

	/// <summary>
	/// Later presses before the next stage do nothing, because close stays true until SwitchStage
	/// resets it.
	/// </summary>
	public void Close() {
		if (!close) {
			close = true;
			_levelLoadButton1.SLOWSET2 ();
			tutorialPanel.SetActive (false);
		}
	}
}
