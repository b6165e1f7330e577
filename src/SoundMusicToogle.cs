/*
 * Drives the sound, music and day/night toggle buttons. Each toggle flips the stored setting,
 * applies it by enabling or disabling an AudioManager source or by switching theme and camera
 * colour, then swaps the button sprite to match. Start syncs all three sprites and both audio
 * sources to the current GameData once. Refreshing the day/night button also re-skins whichever
 * square or hex game controller is live.
 */
using UnityEngine;

public class SoundMusicToogle : MonoBehaviour {
	public Sprite	spriteSoundOn;
	public Sprite	spriteSoundOff;
	public Sprite	spriteMusicOn;
	public Sprite	spriteMusicOff;
	public Sprite	spriteDay;
	public Sprite	spriteNight;

	public UnityEngine.UI.Image imgButtonToogleMusic;
	public UnityEngine.UI.Image	imgButtonToogleSound;
	public UnityEngine.UI.Image	imgButtonToogleDayNight;

	// Use this for initialization
	void Start () {
		UpdateWithNewGameData ();
	}

	void UpdateWithNewGameData () {
		UpdateSoundButton ();
		UpdateMusicButton ();
		UpdateDayNightButton ();

		GameData savedGame = GameData.GetSharedGamedata();
		// Applied at start as well as on each toggle, so the audio sources match settings loaded
		// from disk.
		AudioManager.AudioSourceBackground().enabled = !(savedGame.isMusicOff);
		AudioManager.AudioSource().enabled = !(savedGame.isSoundOff);
	}

	public void ToogleSound() {
		GameData savedGame = GameData.GetSharedGamedata();
		// The flag changes only in memory; this method writes nothing to disk.
		savedGame.isSoundOff = !savedGame.isSoundOff;
		AudioManager.AudioSource().enabled = !(savedGame.isSoundOff);
		UpdateSoundButton();
	}

	public void ToogleMusic() {
		GameData savedGame = GameData.GetSharedGamedata();
		savedGame.isMusicOff = !savedGame.isMusicOff;
		AudioManager.AudioSourceBackground().enabled = !(savedGame.isMusicOff);
		UpdateMusicButton ();
	}

	public void ToogleDayNight () {
		// The flag must flip first so that UpdateThemMode and the button sprite read the new mode.
		ThemeModeController.ToggleIsDayMode ();
		ThemeModeController.UpdateThemMode ();
		UpdateDayNightButton ();
	}

	public void UpdateSoundButton () {
		GameData savedGame = GameData.GetSharedGamedata();
		UnityEngine.UI.Image btnSound	=	imgButtonToogleSound;
		// A missing image reference is skipped, so this component also works on screens without
		// that button.
		if ( btnSound != null ) {
			if (savedGame.isSoundOff) {
				btnSound.sprite = spriteSoundOff;
			} else {
				btnSound.sprite = spriteSoundOn;
			}
		}
	}

	public void UpdateMusicButton () {
		GameData savedGame = GameData.GetSharedGamedata();
		UnityEngine.UI.Image btnMusic	=	imgButtonToogleMusic;
		if ( btnMusic != null) {
			if ( savedGame.isMusicOff ) {
				btnMusic.sprite		= spriteMusicOff;
			} else {
				btnMusic.sprite		= spriteMusicOn;
			}
		}
	}

	public void UpdateDayNightButton () {
		// The skin refresh sits inside this check, so with no day/night image the game controllers
		// are not re-skinned.
		if ( imgButtonToogleDayNight ) {
			UnityEngine.UI.Image btnDayNight	=	imgButtonToogleDayNight;
			if ( ThemeModeController.IsDayMode () ) {
				btnDayNight.sprite	=	spriteDay;
			} else {
				btnDayNight.sprite	=	spriteNight;
			}

			if (GameController.sharedGameController != null) {
				GameController.sharedGameController.UpdateSkin ();
			}
			if (GameControllerHex.sharedGameController != null) {
				GameControllerHex.sharedGameController.UpdateSkin ();
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy () {
		// Deregistering is skipped when DefaultCenter tests false, as it can during teardown.
		if (NotificationCenter.DefaultCenter) {
			NotificationCenter.DefaultCenter.RemoveObserver (this, GlobalServices.UpdateNotificationID);
		}
	}
}
