/*
 * Appends log lines to an on-screen text through a lazily found instance that survives scene
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDebug : MonoBehaviour {

	public Text textDebug;

	static CanvasDebug sharedInstance;
	static bool didFind = false;

	public static CanvasDebug GetSharedInstance() {
		// didFind makes the Find run at most once, so if no CanvasDebug exists later calls return
		// null cheaply and LogMessage does nothing.
		if (sharedInstance == null && !didFind) {
			GameObject go = GameObject.Find ("CanvasDebug");
			if (go != null)
				sharedInstance = go.GetComponent<CanvasDebug> ();
			didFind = true;
		}

		return sharedInstance;
	}

	public static void LogMessage(string message) {
		CanvasDebug sharedInstance = GetSharedInstance ();
		if (sharedInstance != null) { 
			sharedInstance.textDebug.text += message+"\r\n";
		}
	}

	void Awake() {
		DontDestroyOnLoad (this);
	}

	// Use this for initialization
	void Start () {	
	}

	// Update is called once per frame
	void Update () {	
	}

	public void CloseCanvas() {
		Destroy (gameObject);
	}
}
