/*
 * Spawns every prefab in effectPrefabs at a parent's position and plays a named sound. It then
 * waits until the first sprite animation stops, or for effectPlayTime when no prefab has one, and
 * finally raises onAnimEnd. Play starts the coroutine. PlayAnim instantiates one prefab and
 * returns its sprite animation, or null for a particle prefab. isPlaying is true only while the
 * coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 애님 효과 한개씩만 주르륵 실행하는 친구
public class EffectPlayer : MonoBehaviour {

	public string groupName;
	public GameObject[] effectPrefabs;
	public float effectPlayTime;
	public string soundName;

	public delegate void OnAnimEnd();
	public event OnAnimEnd onAnimEnd;

	public bool isPlaying { get; private set; }

	public void Play (Transform parentTm) {
		StartCoroutine(PlayAnimGroup(parentTm));
	}

	IEnumerator PlayAnimGroup(Transform parentTm) {
		isPlaying = true;

		List<GameObject> deleteObjects = new List<GameObject>();
		UISpriteAnimation anim = null;
		// anim keeps the first non-null result, so only that animation's end is awaited. Particle
		// objects return null, so they are not collected and not destroyed here.
		foreach(GameObject prefab in effectPrefabs) {
			UISpriteAnimation animPlayed = PlayAnim(prefab, parentTm, effectPlayTime);
			if(anim == null) {
				anim = animPlayed;
			}
			if(animPlayed != null) {
				deleteObjects.Add(animPlayed.gameObject);
			}
		}

		SoundManager.obj.PlayClip(soundName);

		// 적어도 하나의 애님이 있다면..
		if(anim)
		{
			while(anim.isPlaying)
			{
				yield return null;
			}

			foreach(GameObject delObj in deleteObjects) {
				Object.Destroy(delObj);
			}
		}
		else	// 파티클 시스템만 있는거 인가 보군
		{
			// With no sprite animation, the wait lasts at least one frame and ends once the summed
			// frame time reaches effectPlayTime.
			float timer = 0;
			while(true) {
				yield return null;
				timer += Time.deltaTime;
				if(timer >= effectPlayTime) {
					break;
				}
			}
		}

		isPlaying = false;

		if(onAnimEnd != null) {
			onAnimEnd();
		}
	}

	public static UISpriteAnimation PlayAnim(GameObject effectPrefab, Transform parentTm, float effectPlayTime) {
		Vector3 pos = parentTm ? parentTm.position : Vector3.zero;
		GameObject child = Instantiate(effectPrefab, pos, Quaternion.identity) as GameObject;
		if(parentTm != null)
		{
			child.layer = parentTm.gameObject.layer;
		}

		// parse animation...
		UISpriteAnimation anim = child.GetComponentInChildren<UISpriteAnimation>();
		if(anim) {
			child.transform.parent = parentTm;
			child.transform.localScale = Vector3.one;
			return anim;
		}

		// parse particle system...
		ParticleSystem system = child.GetComponent<ParticleSystem>();
		if(system == null)
		{
			system = child.GetComponentInChildren<ParticleSystem>();
		}
		if(system) {
			// When a particle prefab carries a camera, each of the camera's children is moved by
			// pos instead of the root object.
			Camera worldCamera = child.GetComponentInChildren<Camera>();
			if(worldCamera)
			{
				for(int n = 0 ; n < worldCamera.transform.childCount ; n ++)
				{
					Transform effectTm = worldCamera.transform.GetChild(n);
					effectTm.position += pos;
				}
			}
			else
			{
				child.transform.position = pos;
			}
		} else {
			Debug.LogWarning("invalid anim type...");
		}
		return null;
	}
}
