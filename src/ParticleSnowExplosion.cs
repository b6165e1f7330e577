/*
 * Destroys its object 0.2 seconds after the particle system's main duration, so the effect
 * finishes first.
 */
using UnityEngine;

public class ParticleSnowExplosion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ParticleSystem particle = GetComponent<ParticleSystem>();
		Destroy(gameObject, particle.main.duration + 0.2f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
