// Stand-in for NGUI's UIInput: a text field; selection is the one that has the keyboard focus (it gets it when it
// is selected by a press, and loses it when another object is selected or it is disabled).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput selection;

	public string value = "";

	void OnSelect(bool isSelected)
	{
		if(isSelected)
			selection = this;
		else if(selection == this)
			selection = null;
	}

	void OnDisable()
	{
		if(selection == this)
			selection = null;
	}
}
