/*
 * Lays out and animates a row of score range widgets. Only the first showCount widgets are shown,
 * centred on the original row, and a cleared mode's widget can pop in with a bounce.
 */
using UnityEngine;
using System.Collections;

public class ImageScoreList : MonoBehaviour {
	public SimpleScoreRangeUi[] scoreUis;

	private UIPanel panel;

	private Vector3[] initPos;

	public void SetLevelClearCount(int showCount)
	{
		SetCount(showCount);

		for(int n = 0 ; n < scoreUis.Length ; n ++)
		{
			scoreUis[n].gameObject.SetActive(n < showCount);
		}
	}

	public void SetAlpha(float alpha) {
		if(panel == null) {
			panel = GetComponent<UIPanel>();
		}
		panel.alpha = alpha;
	}

	// 해당 모드의 점수 이미지를 perfect로 보여준다
	// super(강) -> perfect(완)
	public IEnumerator PlayLastGameModeCleard(GameModeData.ModeType gameMode) {
		if(scoreUis != null && scoreUis.Length > (int)gameMode) {
			GameObject obj = scoreUis[(int)gameMode].gameObject;
			Vector3 originalScale = obj.transform.localScale;
			// The widget starts at fifteen times its size and bounces back over 0.8 seconds. The
			// coroutine ends when the tween disables itself.
			obj.transform.localScale = originalScale * 15;
			
			TweenScale tweener = TweenScale.Begin(obj, 0.8f, originalScale);
			tweener.method = UITweener.Method.BounceIn;
			
			while(tweener.enabled) {
				yield return null;
			}
		}
	}

	private void SetCount(int count)
	{
		if(initPos == null)
		{
			initPos = new Vector3[scoreUis.Length];

			for(int n = 0 ; n < scoreUis.Length ; n ++)
			{
				initPos[n] = scoreUis[n].transform.localPosition;
			}
		}

		float width = initPos[1].x - initPos[0].x;

		Vector3 pos = initPos[0];
		// Slots keep the spacing of the first two, and the row shifts by half the unused slots.
		// With five slots 100 apart and a count of 3, the first lands 100 to the right of slot 0.
		pos.x += (initPos.Length - count) * 0.5f * width;

		for(int n = 0 ; n < count ; n ++)
		{
			scoreUis[n].transform.localPosition = pos;

			pos.x += width;
		}
	}
}
