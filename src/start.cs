/*
 * Sets up saved values when the app starts. On the first launch, when the first key is missing or
 * 0, money is set to 3000 and first is set to 1. The listed integers are then written to the keys
 * BUYCARS0 to 10 and BUYMAPS0 to 10 through SetOrNothing, and everything is saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class start : MonoBehaviour {

	void Start () {


		if (PlayerPrefs.GetInt("first", 0) == 0){
			PlayerPrefs.SetInt ("money", 3000);
			PlayerPrefs.SetInt ("first", 1);
		}
		SetOrNothing ("BUYCARS0", 1000);
		SetOrNothing ("BUYCARS1", 2500);
		SetOrNothing ("BUYCARS2", 4200);
		SetOrNothing ("BUYCARS3", 6000);
		SetOrNothing ("BUYCARS4", 85000);
		SetOrNothing ("BUYCARS5", 10000);
		SetOrNothing ("BUYCARS6", 18000);
		SetOrNothing ("BUYCARS7", 23500);
		SetOrNothing ("BUYCARS8", 30000);
		SetOrNothing ("BUYCARS9", 40000);
		SetOrNothing ("BUYCARS10", 50000);

		SetOrNothing ("BUYMAPS0", 0);
		SetOrNothing ("BUYMAPS1", 400);
		SetOrNothing ("BUYMAPS2", 2800);
		SetOrNothing ("BUYMAPS3", 4000);
		SetOrNothing ("BUYMAPS4", 13000);
		SetOrNothing ("BUYMAPS5", 24000);
		SetOrNothing ("BUYMAPS6", 33000);
		SetOrNothing ("BUYMAPS7", 42000);
		SetOrNothing ("BUYMAPS8", 51000);
		SetOrNothing ("BUYMAPS9", 74000);
		SetOrNothing("BUYMAPS10", 72000);
		PlayerPrefs.Save ();

	}

	/// <summary>
	/// Writes oValue when the key is missing or holds any nonzero value, but a stored 0 is kept.
	/// BUYMAPS0 is written as 0, so after the first run it stays 0.
	/// </summary>
	void SetOrNothing(string oName, int oValue){


		if (!PlayerPrefs.HasKey(oName) || PlayerPrefs.GetInt (oName) != 0){

			PlayerPrefs.SetInt (oName, oValue);
		}
	}

}
