// Stand-in for NGUI's UIButtonMessage: on a click, sends functionName to target (its own object when target is not
// set), with the clicked object as the argument for a receiver that takes one.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if(!enabled || string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
