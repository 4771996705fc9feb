// Stand-in for the wait on the Play Games service: what it is asked is answered on a later frame, as the service
// answers asynchronously.
using System;
using UnityEngine;

public class SocialAnswer : MonoBehaviour
{
	public Action answer;

	void Update()
	{
		Destroy(gameObject);
		answer();
	}
}
