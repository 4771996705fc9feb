/*
 * Makes its own GameObject flash by flipping its active state every duration seconds while the on
 * flag stays true.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour {

	public GameObject	BlinkObj;
	private bool		on;
	public float		duration = 0.5f;

	// Use this for initialization
	void Start () {
		BlinkObj = gameObject;
		on = true;
		StartCoroutine (BlinkOn ());
	}
	
	public void SetBlink(bool trigger){
		if(trigger){
			on = trigger;
			StartCoroutine (BlinkOn ());
		}
		else{
			// Clearing the flag lets the running loop stop at its next check, once the current
			// wait ends.
			on = trigger;
		}
	}

	IEnumerator BlinkOn()
	{
		while (on)
		{
			BlinkObj.SetActive (BlinkObj.activeInHierarchy ? false : true);
			
			yield return new WaitForSeconds (duration);
		}
	}
}
