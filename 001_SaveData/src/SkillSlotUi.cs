using UnityEngine;

// 슬롯 사용 - 사용할 수 있는 스킬만 선택이 가능하다.
// 이미지 변경과 그래이드 변경 처리도 해준다.
public class SkillSlotUi : MonoBehaviour {
	public bool enableSlot;
	public GameObject gradeUi;
	public UILabel gradeUiValue;
	public SkillSelectedEvent skillEvent;

	public PlayerSkillUpgradeInfo.SkillType skillType {
		get { return skillEvent.skillType; }
	}

	/// <summary>
	/// A disabled slot hides its button and grade for good; nothing shown here enables them again.
	/// </summary>
	private void Awake() {
		if(enableSlot == false) {
			skillEvent.gameObject.SetActive(false);
			gradeUi.SetActive(false);
		}
	}

	public void SetGrade(int grade) {
		// 슬롯은 비활성화면 부르지 않는다.
		if(enableSlot == false) return;

		// The grade badge shows only for grades above 0, but its value text is set anyway.
		gradeUi.SetActive(grade > 0);
		gradeUiValue.text = grade.ToString();
	}
}
