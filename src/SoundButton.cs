/*
 * Adds a click sound to the Buttons under this object: Start creates an AudioSource and hooks each
 * button's onClick to play the click clip unless sound is off.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {
	private AudioSource audioSource;

	// Use this for initialization
	void Start () {
		audioSource	= gameObject.AddComponent<AudioSource>();

		// Only buttons present when Start runs get the listener, and the sound setting is checked
		// at click time, not at hookup.
		UnityEngine.UI.Button[] buttons	=	GetComponentsInChildren<UnityEngine.UI.Button>();
		foreach (UnityEngine.UI.Button b in buttons) {
			b.onClick.AddListener(()=>{
				if(GameData.GetSharedGamedata().isSoundOff == false){
					audioSource.PlayOneShot(AudioManager.Instance().buttonClicked);
				}
			});
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
