using UnityEngine;

public class ScaleForever : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3(1.1f,1.1f ,1f), "time", UnityEngine.Random.Range(1f, 1.2f),"loopType",iTween.LoopType.pingPong));
	}

	// Update is called once per frame
	void Update () {

	}
}
