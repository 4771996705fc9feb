// Stand-in for NGUI's UICamera: sends clicks and presses to the UI object under the pointer.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go)
	{
		return hoveredObject == go;
	}
}
