using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The world-map tutorial: its pointer points at the tutorial level until a tap (not before
/// minShowTime) or until maxShowTime, then it calls back and removes itself.
/// </summary>
public class WorldMapTutorial : MonoBehaviour {
	public GameObject pointer;
	public float minShowTime = 0.5f;
	public float maxShowTime = 5f;

	public void Play(Level tutorialLevel, Action onFinished) {
		StartCoroutine(StartPlay(tutorialLevel, onFinished));
	}

	IEnumerator StartPlay(Level tutorialLevel, Action onFinished) {
		pointer.transform.position = tutorialLevel.transform.position;
		pointer.SetActive(true);

		float timer = 0f;
		while(timer < maxShowTime && (timer < minShowTime || !Input.GetMouseButtonDown(0))) {
			yield return null;
			timer += Time.deltaTime;
		}

		if(onFinished != null)
			onFinished();
		Destroy(gameObject);
	}
}
