using UnityEngine;

public class BombWarning : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void didExploded() { 
	}
}
