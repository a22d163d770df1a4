/*
 * Stores player settings and progress in PlayerPrefs behind properties: cash, owned and selected
 * weapons, aim sensitivity, rating and ad flags. Booleans are stored as the ints 1 and 0. Every
 * getter reads PlayerPrefs directly, so nothing is cached and each default applies until its key
 * is first set. The first instance to wake is kept across scenes and is reachable through
 * Instance.
 */
using UnityEngine;

public class Prefs : MonoBehaviour {

	private static Prefs instance = null;
	
	private string k_RateUsCounter = "RateUsCounter";
	private string k_RateDone = "IsRateDone";
	private string k_FirstGame = "IsFirstGame";
	private string k_NoAdsPurchased = "IsNoAdsPurchased";
	private string k_hasWeapon = "HasWeaponNumber";
	private string k_selectedWeapon = "SelectedWeapon";
	private string k_cash = "Cash";
    private	string k_aimSensitivity = "AimSensitivity";
    public float defaultSensi;

	private Prefs(){}

    /// <summary>
    /// Null until some Prefs component's Awake has run.
    /// </summary>
    public static Prefs Instance {
    	get { 
    		return instance; 
    	} 
    }
	public float AimSensitivity {
		// defaultSensi is a per-component field, returned only while no sensitivity has been
		// saved.
		get { return PlayerPrefs.GetFloat(k_aimSensitivity, defaultSensi); } 
		set { PlayerPrefs.SetFloat(k_aimSensitivity, value); }
	}

	public int SelectedWeapon {
		get { return PlayerPrefs.GetInt(k_selectedWeapon, 0); } 
		set { PlayerPrefs.SetInt(k_selectedWeapon, value); }
	}

	public int CurrentCash {
		get { return PlayerPrefs.GetInt(k_cash, 0); } 
		set { PlayerPrefs.SetInt(k_cash, value); }
	}

    void Awake () {
		// The first Prefs to wake becomes the instance, and any later one destroys its own game
		// object.
		if (instance == null) {
     		instance = this;
  		} else if (instance != this) {
  			Destroy(this.gameObject);
  		}
  		DontDestroyOnLoad (this.gameObject);
 	}

 	public bool HasWeapon (int weaponNumber) {
 		int defaultValue = 0;
 		// Weapon 0 counts as owned until it is explicitly set otherwise. Keys are the prefix plus
 		// the number, e.g. weapon 3 uses "HasWeaponNumber3".
 		if (weaponNumber == 0)
 			defaultValue = 1;
 		return PlayerPrefs.GetInt(k_hasWeapon + weaponNumber, defaultValue) == 1;
 	}

 	public void SetHasWeaponStatus (int weaponNumber, bool status) {
 		int statusNumber = status ? 1 : 0;
 		PlayerPrefs.SetInt(k_hasWeapon + weaponNumber, statusNumber);
 	}

	public int RateUsCounter {
		get { return PlayerPrefs.GetInt(k_RateUsCounter, 0); } 
		set { PlayerPrefs.SetInt(k_RateUsCounter, value);	}
	}

	public bool IsRateDone {
		// Only a stored 1 reads as true; any other int reads as false.
		get { return PlayerPrefs.GetInt(k_RateDone, 0) == 1 ; } 
		set { PlayerPrefs.SetInt(k_RateDone, value ? 1 : 0); }
	}

	public bool IsFirstGame {
		// Defaults to true, so a fresh install reports a first game until this is set to false.
		get { return PlayerPrefs.GetInt(k_FirstGame, 1) == 1 ; } 
		set { PlayerPrefs.SetInt(k_FirstGame, value == false ? 0 : 1); }
	}

	public bool IsNoAdsPurchased {
		get { return PlayerPrefs.GetInt(k_NoAdsPurchased, 0) == 1; }
		set { PlayerPrefs.SetInt(k_NoAdsPurchased, value ? 1 : 0); }
	}
}
