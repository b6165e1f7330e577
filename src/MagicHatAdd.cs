/*
 * Scales the message text up to 1.1 times and back on a 0.7 second ping-pong loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicHatAdd : MonoBehaviour {
	public Text textMessage;
	public Text textNumHat;
	// Use this for initialization
	void Start () {		
		iTween.ScaleTo(textMessage.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 0.7f, "loopType", iTween.LoopType.pingPong));		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
