// Stand-in for NGUI's UIInput: a text field; selection is the one that has the keyboard focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput selection;

	public string value = "";
}
