using UnityEngine;
using UnityEngine.UI;

public class Bomb : MonoBehaviour {

	public Text textBombCount;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
