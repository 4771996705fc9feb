/*
 * Spawns effectPrefab under this object at random intervals between minTime and maxTime. Each copy
 * goes to a random x and y within minPos and maxPos, with z at zero, in local or world space.
 */
using UnityEngine;

// 게임에서 나가는 동안 너무 허전하자나...
public class RandomEffectGenerator : MonoBehaviour {
	public GameObject effectPrefab;
	public float minTime = 1.0f;
	public float maxTime = 2.0f;

	public Vector3 minPos;
	public Vector3 maxPos;

	public bool isLocalPos = true;

	private float timer;
	private float createTime;

	// Use this for initialization
	void Start () {
		createTime = Random.Range(minTime, maxTime);
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if(timer >= createTime) {
			GameObject obj = UtilFunctions.CreatePrefab(effectPrefab, transform);
			Vector3 pos = Vector3.zero;
			pos.x = Random.Range(minPos.x, maxPos.x);
			pos.y = Random.Range(minPos.y, maxPos.y);
			if(isLocalPos) {
				obj.transform.localPosition = pos;
			} else {
				obj.transform.position = pos;
			}
			// The timer restarts at zero, so any time past the interval is dropped.
			timer = 0;
			createTime = Random.Range(minTime, maxTime);
		}
	}
}
