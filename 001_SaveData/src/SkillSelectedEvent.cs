/*
 * On click, sends the configured method name with this skill type to the target object, if both
 * are set.
 */
using UnityEngine;

public class SkillSelectedEvent : MonoBehaviour {
	public PlayerSkillUpgradeInfo.SkillType skillType;
	public GameObject target;
	public string functionName = "OnSkillSelected";
	
	// method ==================================================================
	private void OnClick() {
		if(target != null && string.IsNullOrEmpty(functionName) == false) {
			target.SendMessage(functionName, skillType);
		}
	}
}
