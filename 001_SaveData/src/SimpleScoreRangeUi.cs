using UnityEngine;

public class SimpleScoreRangeUi : MonoBehaviour {

	public UILabel textUi;
	public UISprite spriteUi;

	// 전체 시퀸스가 클리어됬을 때 구간보여주는 sprite 변수입니다.
	public UISprite fullSpriteUi;

	public int startScore;
	public int endScore;

	public int fullShowDigitCount = 3; // 이 자릿수를 넘으면 k, m단위로 변경함...
	public bool showIfFullScore;

	private float score;


	string[] divideStepChar = { string.Empty, "k", "m", "g"  };

	public void SetRange(int startScore, int endScore)
	{
		this.startScore = startScore;
		this.endScore = endScore;

		// 초기화를 하는 작업...
		if(textUi) {
			textUi.text = ScoreToString(endScore);
		}
	}

	// 점수 = score
	public void SetScore(int score)
	{
		// The fill runs from startScore to endScore and is clamped; equal start and end give a
		// division by zero, and Clamp01 gives 0 for the resulting NaN.
		float rate = ((float)score - startScore) / (endScore - startScore);
		rate = Mathf.Clamp01(rate);

		spriteUi.fillAmount = rate;

		bool isFull = rate >= 1f;
		if(fullSpriteUi) {
			fullSpriteUi.gameObject.SetActive(isFull);
		}

		// fullscore에 대해서만 이미지를 보여줘야 하는 구간이라면 적용해준다
		if(showIfFullScore)
		{
			// With showIfFullScore the bar shows only when full, never partially filled.
			spriteUi.gameObject.SetActive(isFull);
		}
	}

	// 숫자 10000 -> 10k 로 바뀌고 1000000을 -> 1m로 바꾸어줍니다.
	private string ScoreToString(int score) {
		// Divides by 10^fullShowDigitCount until the value would become 0; with 3 digits, 10000
		// gives 10k and 999 stays 999.
		int pow = Mathf.FloorToInt(Mathf.Pow(10, fullShowDigitCount));
		
		int divideCount = 0;
		int shownScore = 0;

		while(true) {
			shownScore = score;
			score /= pow;
			if(score <= 0) break; // score가 0이 될 때까지만 체크한다.
			divideCount++;
		}

		// divideStepChar has suffixes only up to g; more divisions run past the end of the array.
		return string.Format("{0}{1}", shownScore, divideStepChar[divideCount]);
	}
}
