using UnityEngine;

public class ButtonAudioSource : MonoBehaviour {

	public AudioSource audioSource;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PlayButtonClicked() {
		audioSource.Play ();
	}

}
