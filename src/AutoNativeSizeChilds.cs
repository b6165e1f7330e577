/*
 * Resizes each direct child's Image to its sprite's native size once at start; grandchildren and
 * children without an Image are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoNativeSizeChilds : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		foreach(Transform child in transform){
            Image img = child.gameObject.GetComponent<Image>();
            if (img != null)
                img.SetNativeSize();
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
