/*
 * Restores the saved sound setting once on Awake and exposes this component as a static instance,
 * through which other scripts reach its audio sources and clips.
 */
using UnityEngine;
using PRIDALIN;

public class AllSoundController : MonoBehaviour {
	public AudioSource UISource;
	public AudioSource PlayAreaSource;
	public AudioSource MainBGSource;
	public AudioClip PlayBtnAudio;
	public AudioClip BubbleButtonSound;
	public AudioClip BombAudio;
	public AudioClip MagnetAudio;
	public AudioClip ThunderAudio;
	public AudioClip LevelFailed;
	public AudioClip PinInside;
	public AudioClip StarSound;
	public AudioClip BubblesSound;
	public AudioClip CloseSound;
	public AudioClip PowerUpBtn;
	public static AllSoundController instance;
	public MainScreenScript MainScript;

	public bool SoundOn;
	void Awake()
	{
		instance = this;

		if (PlayerPrefs.HasKey ("sound_save")) 
		{
			
			int soundSetting;
			PlayerPrefsX.GetInt ("sound_save", out soundSetting);
			

			// A stored 0 unmutes all three sources; any other value mutes them and is rewritten as
			// 1, so the key holds only 0 or 1 afterwards.
			if (soundSetting == 0) {
				PlayerPrefsX.SetInt ("sound_save", 0);
				PlayerPrefsX.Save ();

				MainScript.soundbtn.transform.GetChild (0).GetComponent<Renderer> ().material = MainScript.SoundOn;
			
				SoundOn=false;
				UISource.mute = false;
				PlayAreaSource.mute = false;
				MainBGSource.mute = false;
			} else {
				PlayerPrefsX.SetInt ("sound_save", 1);
				PlayerPrefsX.Save ();
			
				MainScript.soundbtn.transform.GetChild (0).GetComponent<Renderer> ().material = MainScript.SoundOff;
				SoundOn=true;
				UISource.mute = true;
				PlayAreaSource.mute = true;
				MainBGSource.mute = true;
			}

		} else {
			// With no saved key, 0 is written but not saved, and the sources, button material and
			// SoundOn keep their scene values.
			PlayerPrefsX.SetInt ("sound_save", 0);
		}


	}
}
