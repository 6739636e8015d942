/*
 * Runs a once-a-day prize wheel. It loads saved booster and coin counts, decides on each enable
 * whether today's spin is still open, turns the wheel every frame, and reads the final angle when
 * an automatic spin runs down to grant a prize. Each grant adds to a field, writes it back to
 * prefs and saves. A spin runs while AutoRotate is set and speed is positive, and GiveBooster
 * fires once speed reaches zero.
 */
using UnityEngine;
using System;
using PRIDALIN;

public class WheelRotator : MonoBehaviour {
	public Transform WheelToBeRotated;
	public bool Rotate;
	public bool AutoRotate;
	public float speed;
	public static WheelRotator instance;
	public GameObject CongoThings;
	public TextMesh WonBooster;
	public ParticleSystem Congo;
	public GameObject SorryObj;
	public int Date;
	public int temp;
	public int temp2;
	public int tempp;
	public int tempp2;
	public int tempp3;
	public int tempcoin;
	public GameObject CloseBtn;
	/// <summary>
	/// Slots 0, 1 and 2 hold bomb, magnet and thunder counts, so the array needs at least three
	/// elements before Awake runs.
	/// </summary>
	public int []PowerValues;
	public int CoinValueInt;
	/// <summary>
	/// Copies each saved count into its field, or creates the key at 0 when it is absent, leaving
	/// the field at its inspector value. The coin branch needs MainScreenScript.instance to be set
	/// already.
	/// </summary>
	void Awake()
	{
		if (PlayerPrefs.HasKey("BombValue")) {
			PRIDALIN.PlayerPrefsX.GetInt ("BombValue", out tempp);

			PowerValues [0] = tempp;
			PRIDALIN.PlayerPrefsX.Save ();
		} else {
			PRIDALIN.PlayerPrefsX.SetInt ("BombValue", 0);
			PRIDALIN.PlayerPrefsX.Save ();
		}
		if (PlayerPrefs.HasKey("MagnetValue")) {
			PRIDALIN.PlayerPrefsX.GetInt ("MagnetValue", out tempp2);

			PowerValues [1] = tempp2;
			PRIDALIN.PlayerPrefsX.Save ();
		} else {
			PRIDALIN.PlayerPrefsX.SetInt ("MagnetValue", 0);
			PRIDALIN.PlayerPrefsX.Save ();
		}
		if (PlayerPrefs.HasKey("ThunderValue")) {
			PRIDALIN.PlayerPrefsX.GetInt ("ThunderValue", out tempp3);

			PowerValues [2] = tempp3;
			PRIDALIN.PlayerPrefsX.Save ();
		} else {
			PRIDALIN.PlayerPrefsX.SetInt ("ThunderValue", 0);
			PRIDALIN.PlayerPrefsX.Save ();
		}

		if (PlayerPrefs.HasKey("CoinValue")) {
			PRIDALIN.PlayerPrefsX.GetInt ("CoinValue", out tempcoin);

			CoinValueInt = tempcoin;

			PRIDALIN.PlayerPrefsX.Save ();
			MainScreenScript.instance.CoinValueTxt.text = CoinValueInt.ToString ();
		} else {
			PRIDALIN.PlayerPrefsX.SetInt ("CoinValue", 0);
			PRIDALIN.PlayerPrefsX.Save ();
		}
	}
	void OnEnable () {
		// Only the day of the month is kept, so the 5th of one month compares equal to the 5th of
		// the next.
		Date = System.DateTime.Now.Date.Day;
		if (PlayerPrefs.HasKey("DateComparison"))
		{
			
			if (PRIDALIN.PlayerPrefsX.GetInt("DateComparison", out temp)) {
				// A different day re-arms the wheel and records today.
				if (temp != Date) {
						PRIDALIN.PlayerPrefsX.SetInt ("DateComparison", Date);
						PRIDALIN.PlayerPrefsX.Save ();
					CongoThings.SetActive (false);
					Rotate = true;
					SorryObj.SetActive (false);
				} else {
					if (PlayerPrefs.HasKey ("BoolChecked")) {

						if (PRIDALIN.PlayerPrefsX.GetInt ("BoolChecked", out temp2)) {
							// Nonzero means today's spin is taken: the stop collider is switched
							// off and the sorry panel is shown instead of turning the wheel.
							if (temp2 != 0) {
								MainScreenScript.instance.StopCollider.GetComponent<Collider> ().enabled = false;
								MainScreenScript.instance.StopCollider.gameObject.SetActive (false);
								SorryObj.SetActive (true);
								Rotate = false;
							} else {
								SorryObj.SetActive (false);
								PRIDALIN.PlayerPrefsX.SetInt ("DateComparison", Date);
								PRIDALIN.PlayerPrefsX.Save ();
								CongoThings.SetActive (false);
								Rotate = true;
							}
						}
					} else {
						// A missing flag on the same day is created at 0, but Rotate is left as it
						// was.
						PRIDALIN.PlayerPrefsX.SetInt ("BoolChecked", 0);
						PRIDALIN.PlayerPrefsX.Save ();
					}
				}
			}
		}
		else
		{
			// First run with no stored day: the wheel is armed and the flag is seeded at 0.
			SorryObj.SetActive (false);
			PRIDALIN.PlayerPrefsX.SetInt("DateComparison", Date);
			PRIDALIN.PlayerPrefsX.Save ();
			CongoThings.SetActive (false);
			Rotate = true;
			if (!PlayerPrefs.HasKey ("BoolChecked")) {
				PRIDALIN.PlayerPrefsX.SetInt ("BoolChecked", 0);
				PRIDALIN.PlayerPrefsX.Save ();
			}
		}
		instance = this;
	}
	void Update () {
		
		if (Rotate == true) {
			// Speed is in degrees per second and is subtracted, so z decreases as the wheel turns.
			WheelToBeRotated.localEulerAngles += new Vector3 (0, 0, -speed * Time.deltaTime);
		} 
		if (AutoRotate == true) {
			if (speed > 0) {
				WheelToBeRotated.localEulerAngles += new Vector3 (0, 0, -speed * Time.deltaTime);
				// Speed drops by one per frame, not per second, so a spin started at 300 lasts 300
				// frames at any frame rate. If Rotate and AutoRotate are both set, each frame adds
				// the step twice.
				speed--;
			} else {
				AutoRotate = false;
				// Runs once per spin because AutoRotate is cleared first.
				GiveBooster ();
			}
		} 
	}
	void GiveBooster()
	{
		PRIDALIN.InputX.enabled = true;
		CloseBtn.SetActive (true);
		CongoThings.SetActive (true);
		// Maps the world z angle (0 to 360) onto eight sectors about 43 to 50 degrees wide. For
		// example, z = 100 lies between 88.47 and 131.24 and pays the jackpot of one bomb, one
		// magnet and one thunder. Bounds are exclusive, so an angle exactly on a bound, or exactly
		// 0, grants nothing and leaves WonBooster's text unchanged.
		if (WheelToBeRotated.eulerAngles.z > 0 && WheelToBeRotated.eulerAngles.z < 43.5f) {
			BombValues ();
			WonBooster.text = "Bomb..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 43.5f && WheelToBeRotated.eulerAngles.z < 88.46661f) {
			MagnetValues ();
			WonBooster.text = "Magnet..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 88.46661f && WheelToBeRotated.eulerAngles.z < 131.2445f) {
			BombValues ();
			MagnetValues ();
			ThunderValues ();
			WonBooster.text = "Jackpot..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 131.2445f && WheelToBeRotated.eulerAngles.z < 177.4758f) {
			BombValues ();
			WonBooster.text = "Bomb..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 177.4758f && WheelToBeRotated.eulerAngles.z < 220.4124f) {
			MagnetValues ();
			WonBooster.text = "Magnet..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 220.4124f && WheelToBeRotated.eulerAngles.z < 265.3332f) {
			MagnetValues ();
			ThunderValues ();
			WonBooster.text = "Magnet+Thunder..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 265.3332f && WheelToBeRotated.eulerAngles.z < 309.9001f) {
			ThunderValues ();
			WonBooster.text = "Thunder..!!".TranslateIfAvailable();
		} else if (WheelToBeRotated.eulerAngles.z > 309.9001f && WheelToBeRotated.eulerAngles.z < 360f) {
			CoinValueMethod ();
			WonBooster.text = "Coin..!!".TranslateIfAvailable();
		}
		// The looping UI sound is stopped before the one-shot prize sound plays.
		AllSoundController.instance.UISource.Stop ();
		AllSoundController.instance.UISource.loop = false;
		AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PinInside);
		Congo.Play ();
	}
	void CoinValueMethod()
	{
		// Guarded by the key that Awake creates. It adds one coin and refreshes both coin labels.
		if (PlayerPrefs.HasKey ("CoinValue")) {
			// Counts on from the main screen's coins, the count the shop and play area save.
			CoinValueInt = ++MainScreenScript.CoinValueInt;
			PRIDALIN.PlayerPrefsX.SetInt ("CoinValue", CoinValueInt);
			PRIDALIN.PlayerPrefsX.Save ();
			MainScreenScript.instance.CoinValueTxt.text = CoinValueInt.ToString ();
			MainScreenScript.instance.LevelScreenCoinTxt.text = CoinValueInt.ToString ();
		}
	}
	/// <summary>
	/// Each booster method adds one to its slot and saves, and does nothing if its key was never
	/// created.
	/// </summary>
	void BombValues()
	{
		if (PlayerPrefs.HasKey ("BombValue")) {
			PowerValues [0]++;
			PRIDALIN.PlayerPrefsX.SetInt ("BombValue", PowerValues [0]);
			PRIDALIN.PlayerPrefsX.Save ();
		}
	}
	/// <summary>
	/// Same as BombValues, for slot 1.
	/// </summary>
	void MagnetValues()
	{
		if (PlayerPrefs.HasKey ("MagnetValue")) {
			PowerValues [1]++;
			PRIDALIN.PlayerPrefsX.SetInt ("MagnetValue", PowerValues [1]);
			PRIDALIN.PlayerPrefsX.Save ();
		}
	}
	/// <summary>
	/// Same as BombValues, for slot 2.
	/// </summary>
	void ThunderValues()
	{
		if (PlayerPrefs.HasKey ("ThunderValue")) {

			PowerValues [2]++;
			PRIDALIN.PlayerPrefsX.SetInt ("ThunderValue", PowerValues [2]);
			PRIDALIN.PlayerPrefsX.Save ();
		}
	}
}
