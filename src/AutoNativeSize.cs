/*
 * Resizes this object's Image to its sprite's native pixel size once at start, if an Image exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoNativeSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Image img = GetComponent<Image>();
        if(img != null)
            img.SetNativeSize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
