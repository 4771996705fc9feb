using UnityEngine;

/// <summary>
/// Sets the "Death" bool once on start so the animator transition can be tried.
/// </summary>
public class AnimatorTest : MonoBehaviour {

	public Animator test;
	// Use this for initialization
	void Start () {
		test.SetBool("Death",true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
