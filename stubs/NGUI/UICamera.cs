// Stand-in for NGUI's UICamera: sends clicks and presses to the UI object under the pointer, as NGUI does:
// OnSelect(false) to the object selected before and OnSelect(true) to a newly pressed one, OnPress(true),
// OnPress(false), then OnClick to the object's scripts (buttons, toggles, listeners, button messages react to them).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static GameObject currentTouch;
	public static GameObject selectedObject;

	public static bool IsHighlighted(GameObject go)
	{
		return hoveredObject == go;
	}

	/// <summary>Presses and releases the pointer on the object, as a tap on it would.</summary>
	public static void Click(GameObject go)
	{
		if(go == null || !go.activeInHierarchy)
			return;
		Collider collider = go.GetComponent<Collider>();
		if(collider != null && !collider.enabled)
			return;
		hoveredObject = go;
		currentTouch = go;
		if(selectedObject != go) {
			if(selectedObject != null)
				selectedObject.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			selectedObject = go;
			go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		currentTouch = null;
	}
}
