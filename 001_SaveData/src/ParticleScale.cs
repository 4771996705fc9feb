/*
 * On Awake, multiplies the size of each child particle effect by xxxx once. CHK selects
 * ParticleSystem start sizes; otherwise the legacy ParticleEmitter min and max sizes are scaled.
 */
using UnityEngine;

public class ParticleScale : MonoBehaviour {

	public float xxxx = 0.5f;
	public bool CHK = true;

	// Use this for initialization
	void Awake () {
		if( CHK ){
			ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem ps in pss ){
				ps.startSize *= xxxx;
			}
		}
		else{
			ParticleEmitter[] pss = GetComponentsInChildren<ParticleEmitter>();
			foreach( ParticleEmitter ps in pss ){
				ps.minSize *= xxxx;
				ps.maxSize *= xxxx;
			}
		}
	}

}
