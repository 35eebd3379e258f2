/*
 * Plays background music through two AudioSources that swap roles after each cross-fade, and plays
 * one-shot sound effects. Awake publishes the static instance, makes speakers[0] main and
 * speakers[1] sub, sets volume 0.4 and restores the SFX and BGM switches from PlayerPrefs. SFX and
 * Song values index sfxClips and bgmClips; their −1 entries are not valid indices.
 */
using UnityEngine;
using System.Collections;

public class RadioController : MonoBehaviour {
	public enum SFX {
		NONE = -1,
		SLASH_JUMP,
		SMALL_EXPLOSION,
		LARGE_EXPLOSION,
		COIN,
		WINK,
		SUCCESS,
		MENU_OK,
		MENU_CANCEL,
		START_GAME,
		TIME_OUT,
		WIN,
		JUMP,
		BELL,
		WHAO,
		WOOD,
		LAUGH,
		PAPER_FLIP,
	};

	public enum Song {
		None = -1,
		Lobby,
		Gameplay,
		Result,
		Boss,
	};

	private const float INIT_VOLUME = 0.4f;
	private const float CROSSFADE_DURATION = 2f;

	// Instance
	public static RadioController instance;

	// Clips
	public AudioClip[] bgmClips;
	public AudioClip[] sfxClips;

	// Speakers
	public AudioSource[] speakers;
	private AudioSource mainSpeaker;
	private AudioSource subSpeaker;
	
	// Parent
	public GameObject speakerGroup;

	// Volume
	private float volume;

	// ~~~~~~~~~~~~~~~~~~~~~ Flags ~~~~~~~~~~~~~~~~~~~ //

	private bool mIsSFXEnable = true;
	private bool mIsBGMEnable = true;

	// ~~~~~~~~~~~~~~~~~~~~~ Properties ~~~~~~~~~~~~~~~~~~~ //

	public bool isSFXEnable {
		get { return mIsSFXEnable; }
		set {
			// Writes the preference only on a real change; since the flag starts true, Awake
			// loading 1 writes nothing.
			if (mIsSFXEnable != value) {
				mIsSFXEnable = value;
				PlayerPrefs.SetInt ("SFXEnable", mIsSFXEnable ? 1 : 0);
			}
		}
	}

	public bool isBGMEnable {
		get { return mIsBGMEnable; }
		set {
			if (mIsBGMEnable != value) {
				mIsBGMEnable = value;
				PlayerPrefs.SetInt ("BGMEnable", mIsBGMEnable ? 1 : 0);
				// Turning music off deactivates the whole speaker group rather than stopping
				// clips.
				speakerGroup.SetActive(mIsBGMEnable);
			}
		}
	}

	public void PlaySong(int songIndex) {
		// A running cross-fade is stopped first so it cannot change volumes after the new song
		// starts.
		StopCoroutine("CoCrossFade");
		mainSpeaker.volume = volume;
		mainSpeaker.Stop();
		mainSpeaker.clip = bgmClips[songIndex];
		mainSpeaker.Play();
		subSpeaker.Stop();
	}

	public void Pause() {
		mainSpeaker.Pause();
		subSpeaker.Stop();
	}

	public void Resume() {
		mainSpeaker.UnPause();
		subSpeaker.Stop();
	}

	public void Stop() {
		mainSpeaker.Stop();
		subSpeaker.Stop();
	}

	public void SetVolume(float _input) {
		// Only the stored volume is clamped to 0–1; fades and PlaySong scale by that stored value.
		volume = Mathf.Clamp(_input, 0f, 1f);
		mainSpeaker.volume = _input;
		subSpeaker.volume = 0;
	}

	public void PlaySFX(int index) {
		if (!isSFXEnable) return;
		// Checks only the SFX switch; PlayClipAtPoint plays at the world origin on a temporary
		// source.
		AudioSource.PlayClipAtPoint(sfxClips[index], Vector3.zero);
	}

	public void CrossFadeSong(int destSong) {
		// The new song starts silent on the sub speaker, and the fade raises it.
		subSpeaker.clip = bgmClips[destSong];
		subSpeaker.volume = 0;
		subSpeaker.Play();

		StopCoroutine("CoCrossFade");
		StartCoroutine("CoCrossFade");
	}

	private IEnumerator CoCrossFade() {
		float timepos = 0f;
		while(timepos < CROSSFADE_DURATION) {
			// Linear fade: at volume 0.4 and 1 s into 2 s, both speakers sit at 0.2.
			mainSpeaker.volume = (1f - timepos / CROSSFADE_DURATION) * volume;
			subSpeaker.volume = (timepos / CROSSFADE_DURATION) * volume;
			timepos += Time.deltaTime;
			yield return null;
		}

		// After the swap the new song's source is main, so the next cross-fade starts from it.
		SwitchSpeaker();
		mainSpeaker.volume = volume;
		subSpeaker.volume = 0;
		subSpeaker.Stop();
	}

	private void SwitchSpeaker() {
		AudioSource tmp = mainSpeaker;

		mainSpeaker = subSpeaker;
		subSpeaker = tmp;
	}

	void Awake() {
		RadioController.instance = this;

		mainSpeaker = speakers[0];
		subSpeaker = speakers[1];

		SetVolume(INIT_VOLUME);

		isSFXEnable = PlayerPrefs.GetInt ("SFXEnable", 1) != 0;
		isBGMEnable = PlayerPrefs.GetInt ("BGMEnable", 1) != 0;
	}

	void Start() {
	}

	void OOnGUI() {
		if(GUILayout.Button("Play 0")) {
			PlaySong(0);
		}

		if(GUILayout.Button("Play 1")) {
			PlaySong(1);
		}

		if(GUILayout.Button("Play 2")) {
			PlaySong(2);
		}

		if(GUILayout.Button("Pause")) {
			Pause();
		}

		if(GUILayout.Button("Resume")) {
			Resume();
		}

		if(GUILayout.Button("Stop")) {
			Stop();
		}

		if(GUILayout.Button("Crossfade 0")) {
			CrossFadeSong(0);
		}

		if(GUILayout.Button("Crossfade 1")) {
			CrossFadeSong(1);
		}

		if(GUILayout.Button("Crossfade 2")) {
			CrossFadeSong(2);
		}
	}
}
