/*
 * Asks for 60 frames per second for the whole app when this object awakes.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	void Awake(){
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
