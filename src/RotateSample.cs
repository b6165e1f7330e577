/*
 * Rocks this object by 0.25 about x and back, looping forever after a 0.4-second delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
    void Start(){
    
        iTween.RotateBy(gameObject, iTween.Hash("x", 0.25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
    
    }
}
