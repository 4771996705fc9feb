using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 몬스터를 실제로 보여지는 상태에 대한 몬스터 정보를 입력받아서 표시한다.
// self에 대한 몬스터 정보 관리하는 것 만듬
[System.Serializable]
public class MonsterInfoList
{
	public MonsterInfoUi[] monsterInfos;
	private Vector3[] monsterInfoPos;

	/// <summary>
	/// Slot positions are captured once on first use, so later moves are relative to the layout as
	/// first placed.
	/// </summary>
	public void RefreshMonsterInfos(LevelInfo levelInfo, GameModeData.GameModeInfo gameModeInfo, bool playCardFlip) {
		if(monsterInfoPos == null)
		{
			monsterInfoPos = new Vector3[monsterInfos.Length];
			for(int n = 0 ; n < monsterInfos.Length ; n ++)
			{
				monsterInfoPos[n] = monsterInfos[n].transform.localPosition;
			}
		}
		
		int count = levelInfo._MonsterSetup.Count;
		SetMonsterUiCount(count);
		// The list maps display slot n to a monster index; counts above 4 give an empty list and
		// show no info.
		List<int> monsterPosition = GetMonsterPositions(count);
		for(int n = 0 ; n < monsterPosition.Count ; n ++)
		{
			int pos = monsterPosition[n];

			if(playCardFlip) {
				monsterInfos[n].SetInfoWithAnim(levelInfo._MonsterSetup[pos], gameModeInfo);
			}
			else {
				monsterInfos[n].SetInfo(levelInfo._MonsterSetup[pos], gameModeInfo);
			}
		}
	}

	private void SetMonsterUiCount(int count)
	{
		// Centres the shown cards using the spacing of the first two slots, e.g. 4 slots with 2
		// shown shifts them one slot width right.
		count = Mathf.Min(count, monsterInfos.Length);
		for(int n = 0 ; n < monsterInfos.Length ; n ++)
		{
			monsterInfos[n].SetActive(n < count);
		}
		
		float width = monsterInfoPos[1].x - monsterInfoPos[0].x;
		
		Vector3 pos = monsterInfoPos[0];
		pos.x += (monsterInfoPos.Length - count) * 0.5f * width;
		
		for(int n = 0 ; n < count ; n ++)
		{
			monsterInfos[n].transform.localPosition = pos;
			
			pos.x += width;
		}
	}

	private List<int> GetMonsterPositions(int monsterCount)
	{
		List<int> v = new List<int>();
		
		if(monsterCount == 1) // 1마리면 가운데..
		{
			v.Add (0);
		}
		else if(monsterCount == 2)  // 2마리면 왼쪽 부터 가운데까지..
		{
			v.Add (0);
			v.Add (1);
		}
		else if(monsterCount == 3)  // 3마리면 가운데부터 왼쪽, 오른쪽으로..
		{
			v.Add (1);
			v.Add (0);
			v.Add (2);
		}
		else if(monsterCount == 4) // 4마리면 왼쪽부터 오른쪽으로..
		{
			v.Add (2);
			v.Add (0);
			v.Add (1);
			v.Add (3);
		}
		
		return v;
	}
}

/*
	턴은 몬스터의 공격 턴 주기를 의미하는 숫자
	데미지는 플레이어가 입는 데미지 숫자
	몬스터의 체력 숫자

	데미지 표현 방법은
	udm(기본 몬스터 공격력) + rdm(몬스터 데미지, 모드에 대한)중 rdm이 랜덤값으로 0.5를 가지므로
	udm + 0.5 * rdm 만큼의 데미지를 준다는 것을 포시하는 것으로 결정(2013.06.17)
 */
public class MonsterInfoUi : MonoBehaviour 
{
	public UILabel turnCountUi;
	public UILabel damageUi;
	public UILabel hpUi;

	public UISprite imageUi;

	private CardFlipper cardFlipper;
	private bool cardHalfFlipped;

	void Awake() {
		cardFlipper = GetComponent<CardFlipper>();

		if(cardFlipper) {
			// The flip coroutine waits on this callback, so without a CardFlipper the info is set
			// at once.
			cardFlipper.onHalfFlipped += new CardFlipper.OnHalfFlipped(OnCardHalfFlipped);
		}
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);

		if(active && cardFlipper != null) {
			// Reset on activation so a reused card does not start a flip mid-turn.
			cardFlipper.Reset();
		}
	}

	public void SetInfo(MonsterManager.Monster monsterInfo, GameModeData.GameModeInfo gameModeInfo)
	{
		turnCountUi.text = monsterInfo._TurnCount.ToString();
		
		int resultHp = monsterInfo._Hp;
		if(gameModeInfo != null) {
			// A mode scales HP down to a whole number, e.g. 150 at 0.75 shows 112.
			resultHp = Mathf.FloorToInt(resultHp * gameModeInfo.monsterHpPercent);
		}
		hpUi.text = resultHp.ToString();
		
		float resultAttack = monsterInfo._Atk;
		float resultAttackRandom = monsterInfo._AtkRandom;
		if(gameModeInfo != null) {
			resultAttack *= gameModeInfo.monsterAttack;
			resultAttackRandom *= gameModeInfo.monsterAttackDamageRandomPercent;
		}
		// Shows base attack plus half the random part, e.g. 10 + 5 * 0.5 = 12.5 shows 12.
		damageUi.text = Mathf.FloorToInt(resultAttack + resultAttackRandom * 0.5f).ToString();
	}

	public void SetInfoWithAnim(MonsterManager.Monster monsterInfo, GameModeData.GameModeInfo gameModeInfo) {
		StartCoroutine(StartCardFlip(monsterInfo, gameModeInfo));
	}
	
	private IEnumerator StartCardFlip(MonsterManager.Monster monsterInfo, GameModeData.GameModeInfo gameModeInfo) {
		// flip first
		if(cardFlipper != null) {
			cardFlipper.Flip();
			cardHalfFlipped = false;
			
			// 카드 플립중에는 이름만 보여진다 그 이후에 정보를 바뀌도록 한다.
			while(cardHalfFlipped == false) {
				yield return null;
			}
		}
		
		// set info
		SetInfo(monsterInfo, gameModeInfo);
	}
	
	private void OnCardHalfFlipped() {
		cardHalfFlipped = true;
	}
}
