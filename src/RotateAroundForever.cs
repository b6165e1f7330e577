using UnityEngine;

public class RotateAroundForever : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.RotateBy(gameObject,iTween.Hash("z",-1f,"time",5f,"easetype","linear","looptype",iTween.LoopType.loop));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
